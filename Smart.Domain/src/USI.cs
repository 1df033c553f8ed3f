/*
 * Holds one mutable record with no navigation properties. UsiLogin, UsiSenha, UsiTipo and
 * UsiStatus are non-nullable strings that start null, while UsiDthrReg and UsiAcessos default to
 * DateTime.MinValue and 0.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Usi
{
    public string UsiLogin { get; set; } = null!;

    public string UsiSenha { get; set; } = null!;

    public string UsiTipo { get; set; } = null!;

    public string UsiStatus { get; set; } = null!;

    public DateTime UsiDthrReg { get; set; }

    public DateTime? UsiDthrAcesso { get; set; }

    /// <summary>
    /// UsiAcessos is an int, so a count kept here wraps or throws past int.MaxValue, depending on
    /// whether arithmetic runs in a checked context.
    /// </summary>
    public int UsiAcessos { get; set; }

    public string? UsiRegId { get; set; }

    public int? UsiCodN { get; set; }

    public string? UsiCodS { get; set; }

    public string? UsiUsrLogin { get; set; }

    public string? UsiPerfil { get; set; }

    public string? UsiNome { get; set; }

    public int? UsiGruCod { get; set; }

    public string? UsiIndAcessoPront { get; set; }

    public string? UsiIndAcessoConta { get; set; }

    public DateTime? UsiDthrAlterSenha { get; set; }

    public string? UsiCtfTipo { get; set; }

    public string? UsiCtfCod { get; set; }

    public string? UsiEmailCvita { get; set; }

    public string? UsiViewTermo { get; set; }

    /// <summary>
    /// UsiSenhaTemp and UsiDthrSenhaTemp are independent nullable members, and nothing here clears
    /// one when the other changes.
    /// </summary>
    public string? UsiSenhaTemp { get; set; }

    public DateTime? UsiDthrSenhaTemp { get; set; }

    public int? UsiPayloadId { get; set; }
}
