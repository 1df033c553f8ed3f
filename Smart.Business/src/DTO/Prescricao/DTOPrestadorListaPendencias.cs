/*
 * Row shape that combines the patient, the Rcl key and status, Smk labels and an Osm series and
 * number.
 */
using System;

namespace Smart.Business.DTO.Prescricao;

public class DTOPrestadorListaPendencias
{
    public int? PacReg { get; set; }

    public string? PacNome { get; set; }

    public string? RclTpCod { get; set; }

    public string? RclCod { get; set; }

    /// <summary>
    /// This is non-nullable, so a missing value reads as DateTime.MinValue.
    /// </summary>
    public DateTime RclDthr { get; set; }

    public string? SmkRot { get; set; }

    public string? SmkLd { get; set; }

    public string? RclIndAss { get; set; }

    public string? RclStat { get; set; }

    /// <summary>
    /// Both Osm parts are nullable and can be absent independently.
    /// </summary>
    public int? RclOsmSerie { get; set; }

    public int? RclOsmNum { get; set; }
}
