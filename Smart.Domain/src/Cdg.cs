/*
 * Cdg holds one record whose required members are CdgSerie, CdgNum, CdgUsrLogin, CdgDthrReg,
 * CdgIndCompact and CdgAssCertEmpresa; every other member is nullable.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Cdg
{
    public int CdgSerie { get; set; }

    public int CdgNum { get; set; }

    public string? CdgTitulo { get; set; }

    public string CdgUsrLogin { get; set; } = null!;

    public DateTime CdgDthrReg { get; set; }

    public string? CdgTexto { get; set; }

    public string? CdgAssInfo { get; set; }

    public string? CdgFormato { get; set; }

    public string CdgIndCompact { get; set; } = null!;

    public int? CdgPacReg { get; set; }

    public string? CdgFormatoAss { get; set; }

    public string? CdgDelLogica { get; set; }

    /// <summary>
    /// Stored separately from CdgTexto, so nothing here updates this value when the text changes.
    /// </summary>
    public int? CdgTextoSize { get; set; }

    public string? CdgHash { get; set; }

    /// <summary>
    /// Has the same type as CaxId in Cax but no navigation property, so the matching Cax must be
    /// loaded separately.
    /// </summary>
    public int? CdgCaxId { get; set; }

    public string? CdgIdExterno { get; set; }

    public string? CdgDoc { get; set; }

    public string? CdgLotSolic { get; set; }

    /// <summary>
    /// A bool, so an unset value reads as false.
    /// </summary>
    public bool CdgAssCertEmpresa { get; set; }

    public string? CdgUtc { get; set; }

    public string? CdgJmpExtCertExtDoc { get; set; }

    public int? CdgCertificadora { get; set; }

    public string? CdgIndPconnect { get; set; }
}
