/*
 * One row of a patient's record list. It joins the Rcl key and status with fields from Pex, Apm
 * and Orp sources, plus nested DTOItemExame and DTOPscResumo lists.
 */
using Smart.Business.DTO.Icd10;
using Smart.Business.DTO.PedidoExame;
using Smart.Business.DTO.Prescricao;
using Smart.Data.Entidades;

namespace Smart.Business.DTO.RegistroClinico;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

public class DTORegistrosPaciente
{
    /// <summary>
    /// PacReg, RclTpcod, RclCod and RclDthr form the non-nullable core. The strings use null!, so
    /// nothing checks them at runtime.
    /// </summary>
    public int PacReg { get; set; }

    public string RclTpcod { get; set; } = null!;

    public string RclCod { get; set; } = null!;

    public DateTime RclDthr { get; set; }

    public string? SmkRot { get; set; }

    public string? SmkLd { get; set; }

    public short? RclOsmSerie { get; set; }

    public int? RclOsm { get; set; }

    public int? RclSmm { get; set; }

    public int RclMed { get; set; }

    public string? PsvNome { get; set; }

    public string? RclStat { get; set; }

    /// <summary>
    /// The Fte and Cdg series and number pairs are each nullable on their own.
    /// </summary>
    public short? RclFteSerie { get; set; }
    public int? RclFteNum { get; set; }
    public int? RclCdgSerie { get; set; }
    public int? RclCdgNum { get; set; }
    public string? RclIndAss { get; set; }
    public string? RclBloqueio { get; set; }
    public int? RclRetNum { get; set; }

    /// <summary>
    /// RclTipo is non-nullable, while the other descriptive Rcl fields are optional.
    /// </summary>
    public string RclTipo { get; set; } = null!;

    public string? RclSigiloso { get; set; }

    /// <summary>
    /// Every Pex member is nullable, so the whole group can be left unset.
    /// </summary>
    public DateTime? PexDthr { get; set; }

    public short? PexOsmSerie { get; set; }

    public int? PexOsmNum { get; set; }

    public string? PexObs { get; set; }
    public int? PexCdgSerie { get; set; }
    public int? PexCdgNum { get; set; }
    public string? PexDelLogica { get; set; }
    /// <summary>
    /// The Apm fields mix types: ApmHsp and ApmNum are short, while ApmMed and the Cdg parts are
    /// int.
    /// </summary>
    public short? ApmHsp { get; set; }
    public short? ApmNum { get; set; }
    public int? ApmMed { get; set; }
    public int? ApmCdgSerie { get; set; }
    public int? ApmCdgNum { get; set; }
    public DateTime? ApmDthr { get; set; }
    public int? ApmCodIntegraNexodata { get; set; }
    /// <summary>
    /// The Orp group keeps its number, status and several OrpPgtCodStatus variants as separate
    /// nullable values.
    /// </summary>
    public int? OrpNum { get; set; }
    public string? OrpStatus { get; set; }
    public string? SincronizadoSigop { get; set; }
    public string? OrpNumExternoAlfa { get; set; }
    public string? OrpPgtCodStatus { get; set; }
    public string? OrpPgtCodStatusDesc { get; set; }
    public string? OrpPgtCodStatusExecuta { get; set; }
    public string? OrpPgtCodStatusCancela { get; set; }

    /// <summary>
    /// Null and an empty list are different states, so consumers must handle both.
    /// </summary>
    public List<DTOItemExame>? PexItem { get; set; }

    public List<DTOPscResumo>? PscItem { get; set; }
}
