/*
 * One row for a PacReg that joins Rcl fields with optional Pex, Psc, Apm and Orp groups and a few
 * flags. The Rcl key parts come first. Each later group is nullable field by field, so a row
 * without that group simply leaves those fields null.
 */
using Smart.Application.DTO.Descritor;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.Prescricao;
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.RegistroClinico;

public class DTORegistrosPaciente
{
    public int PacReg { get; set; }
    public string? RclTpcod { get; set; }
    public string? RclCod { get; set; }
    /// <summary>
    /// Non-nullable, so it reads DateTime.MinValue when unset, while the Pex and Apm date-times
    /// below stay null.
    /// </summary>
    public DateTime RclDthr { get; set; }
    public string SmkRot { get; set; }
    public string? SmkLd { get; set; }
    public short? RclOsmSerie { get; set; }
    public int? RclOsm { get; set; }
    public int? RclSmm { get; set; }
    public int RclMed { get; set; }
    public string? PsvNome { get; set; }
    public string? RclStat { get; set; }
    public short? RclFteSerie { get; set; }
    public int? RclFteNum { get; set; }
    public int? RclCdgSerie { get; set; }
    public int? RclCdgNum { get; set; }
    public string? RclIndAss { get; set; }
    public string? RclBloqueio { get; set; }
    public int? RclRetNum { get; set; }
    public string? RclTipo { get; set; }
    public string? RclSigiloso { get; set; }
    public int? RclCodIntegraNexodata { get; set; }
    public int? RclWavId { get; set; }
    public string? RdaTranscrId { get; set; }
    /// <summary>
    /// A plain bool, false unless set; the same holds for TemExterno, PossuiGrupoAgendamento and
    /// EhAtestado.
    /// </summary>
    public bool TemAtrDaai { get; set; }
    public string? RclIndProvisorio { get; set; }
    
    public DateTime? PexDthr { get; set; }
    public short? PexOsmSerie { get; set; }
    public int? PexOsmNum { get; set; }
    public string? PexObs { get; set; }
    public int? PexCdgSerie { get; set; }
    public int? PexCdgNum { get; set; }
    public string? PexDelLogica { get; set; }
    public bool TemExterno{ get; set; }
    /// <summary>
    /// Both lists start null, not empty, so callers must check them before iterating.
    /// </summary>
    public List<DTOItemExame>? PexItem { get; set; }
    public List<DTOPscResumo>? PscItem { get; set; }
    /// <summary>
    /// The Apm fields, all nullable, form their own group with two date-times, ApmCdgDthr and
    /// ApmDthr.
    /// </summary>
    public short? ApmHsp { get; set; }
    public short? ApmNum { get; set; }
    public int? ApmMed { get; set; }
    public int? ApmCdgSerie { get; set; }
    public string? ApmTipo { get; set; }
    public int? ApmCdgNum { get; set; }
    public string? ApmIndAss { get; set; }
    public string? ApmAssinante { get; set; }
    public DateTime? ApmCdgDthr { get; set; }
    public DateTime? ApmDthr { get; set; }
    public int? ApmCodIntegraNexodata { get; set; }
    /// <summary>
    /// Among the Orp fields, OrpNum is the only number; the rest are nullable strings.
    /// </summary>
    public int? OrpNum { get; set; }
    public string? OrpStatus { get; set; }
    public string? SincronizadoSigop { get; set; }
    public string? OrpNumExternoAlfa { get; set; }
    public string? OrpPgtCodStatus { get; set; }
    public string? OrpPgtCodStatusDesc { get; set; }
    public string? OrpPgtCodStatusExecuta { get; set; }
    public string? OrpPgtCodStatusCancela { get; set; }

    public bool PossuiGrupoAgendamento { get; set; }
    public bool EhAtestado { get; set; }


    /// <summary>
    /// An int count that reads 0 when never assigned.
    /// </summary>
    public int QtdAnexos { get; set; }

}
