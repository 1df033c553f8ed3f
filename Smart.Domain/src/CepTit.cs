/*
 * CepTit holds four required strings (ChaveTipo, LogTipo, NomeTipo and AbrevTipo) and four
 * optional members, with no behavior.
 */
using System;

namespace Smart.Domain.Entities;

public partial class CepTit
{
    public string ChaveTipo { get; set; } = null!;

    public string LogTipo { get; set; } = null!;

    public string NomeTipo { get; set; } = null!;

    public string AbrevTipo { get; set; } = null!;

    public string? AbrevTipoBh { get; set; }

    public string? ChaveTipoSus { get; set; }

    /// <summary>
    /// DtVersao is the only member that is not a string.
    /// </summary>
    public DateTime? DtVersao { get; set; }

    public string? LogrPixpdq { get; set; }
}
