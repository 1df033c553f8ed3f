/*
 * Shapes for Rcl record traffic: DTOGravarDadosFormRequest and DTOInfoRclRequest both name a
 * record by patient, type code, code and date-time, and DTORegistroClinico carries a full record.
 * The write request adds a novo flag and a dados payload as text, while the info request adds
 * setor. DTORegistroClinico mixes record columns with display values and three [NotMapped] members
 * that Entity Framework skips when the type is mapped.
 */
using Smart.Application.DTO.Descritor;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.RCL;

public class DTOGravarDadosFormRequest
{
    [Required]
    public int rclPac { get; set; }

    [Required]
    public string rclTpCod { get; set; }

    [Required]
    public string rclCod { get; set; }

    [Required]
    public DateTime rclDthr { get; set; }

    public bool novo { get; set; }
    public string dados { get; set; }
}

public class DTOInfoRclRequest
{
    public int rclPac { get; set; }
    public string rclTpCod { get; set; }
    public string rclCod { get; set; }
    /// <summary>
    /// Carried as text, unlike the DateTime rclDthr of DTOGravarDadosFormRequest, so whoever reads
    /// it has to parse it.
    /// </summary>
    public string rclDthr { get; set; }
    public string setor { get; set; }
}

public class DTORegistroClinico
{
    public int RclPac { get; set; }
    public string RclTpcod { get; set; }
    public string RclCod { get; set; }
    public string? RclTxt { get; set; }
    public DateTime RclDthr { get; set; }
    public short? RclOsmSerie { get; set; }
    public int? RclOsm { get; set; }
    public int? RclSmm { get; set; }
    public string? RclStat { get; set; }
    public int RclMed { get; set; }
    public string? RclLaudoRtf { get; set; }
    public string? RtfText { get; set; }
    public string? SfdtText { get; set; }
    public string? SmkLd { get; set; }
    public string? RclObsAmostra { get; set; }
    public string? RdaTranscrId { get; set; }
    public string? RdaReportProcessado { get; set; }
    public int? RclWavId { get; set; }
    public int? SmmMed { get; set; }
    public string? RclMedNome { get; set; }
    public int? RclCdgSerie { get; set; }
    public int? RclCdgNum { get; set; }
    public int? RclCodIntegraNexodata { get; set; }
    public DateTime? RclDtColeta { get; set; }
    public string? RclConclusao { get; set; }
    public string? RclCcihStrCod { get; set; }
    public string? RclIndLab { get; set; }
    public bool? BlockDoc { get; set; }
    public string? RclBloqueio { get; set; }
    public string? RclIndSigiloso { get; set; }
    public short? RclHsp { get; set; }
    /// <summary>
    /// [NotMapped] keeps Entity Framework from treating this list as a column or relation of the
    /// mapped type.
    /// </summary>
    [NotMapped]
    public List<DTOAtributosDescritor>? atrs { get; set; }
    public string? dados { get; set; }
    public bool? IndGeraOs { get; set; }
    public bool EhAtestado { get; set; }
    public bool LaudoImportadoPdf { get; set; }
    /// <summary>
    /// Record view built per exam item: the record with its client, doctor, room and Mst names,
    /// the item's exam fields and the room's conditions formatted for display.
    /// </summary>
    [NotMapped]
    public Smart.Domain.Entities.Rcl? Rcl { get; set; }
    /// <summary>
    /// CliNome through Pressao are plain values stored next to Rcl; nothing in this class keeps
    /// them consistent with that entity.
    /// </summary>
    public string? CliNome { get; set; }
    public string? MedNome { get; set; }
    public string? SalDesc { get; set; }
    public string? DescMst { get; set; }
    public string? TisDesc { get; set; }
    public string? ExsModRes { get; set; }
    public string? ExsTexPad { get; set; }
    /// <summary>
    /// Non-nullable, so it reads 0 when never set.
    /// </summary>
    public int ExsQt { get; set; }
    public string? ExsRefTx { get; set; }
    /// <summary>
    /// Both bounds of this pair are nullable, so either end can be absent on its own.
    /// </summary>
    public decimal? ExsRefIni { get; set; }
    public decimal? ExsRefFim { get; set; }
    public string? Humidade { get; set; }
    public string? Temperatura { get; set; }
    public string? Pressao { get; set; }
    /// <summary>
    /// Also [NotMapped], like atrs and Rcl, and it starts null rather than empty.
    /// </summary>
    [NotMapped]
    public List<Smart.Domain.Entities.RclLocal>? RclLocais { get; set; }
}
