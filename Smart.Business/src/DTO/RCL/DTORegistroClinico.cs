/*
 * Full view of one Rcl: its four-part key (RclPac, RclTpcod, RclCod, RclDthr), its text fields,
 * status, linked Osm, Smm and Cdg numbers, lock and Sigiloso markers, and optional descriptor
 * attributes.
 */
using Smart.Business.DTO.Descritor;
using System;
using System.Collections.Generic;

namespace Smart.Business.DTO.RCL;

public class DTORegistroClinico
{
    public int RclPac { get; set; }

    /// <summary>
    /// RclTpcod and RclCod use null! and are not checked at runtime.
    /// </summary>
    public string RclTpcod { get; set; } = null!;

    public string RclCod { get; set; } = null!;

    public string? RclTxt { get; set; }

    public DateTime RclDthr { get; set; }

    public short? RclOsmSerie { get; set; }

    public int? RclOsm { get; set; }

    public int? RclSmm { get; set; }

    public string? RclStat { get; set; }

    public int RclMed { get; set; }

    /// <summary>
    /// RclLaudoRtf, RtfText and SfdtText are separate text fields, and each one can be null on its
    /// own.
    /// </summary>
    public string? RclLaudoRtf { get; set; }
    
    public string? RtfText { get; set; }
    
    public string? SfdtText { get; set; }
    
    public string? SmkLd { get; set; }
    
    public string? RclObsAmostra { get; set; }

    public string? RdaTranscrId { get; set; }

    public string? RdaReportProcessado { get; set; }

    public string? RclMedNome { get; set; }

    public int? RclCdgSerie { get; set; }

    public int? RclCdgNum { get; set; }
    
    public bool? BlockDoc { get; set; }
    
    public string? RclBloqueio { get; set; }
    
    public string? RclIndSigiloso { get; set; }
    
    /// <summary>
    /// This is a short, while the other numeric fields here are int.
    /// </summary>
    public short? RclHsp { get; set; }

    /// <summary>
    /// Lowercase name unlike its siblings. A null value means no list was set.
    /// </summary>
    public List<DTOAtributosDescritor>? atrs { get; set; }
}
