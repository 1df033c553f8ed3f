/*
 * Holds one encaminhamento as flat optional values; every member is nullable except
 * EncaminhamentoDthr, which reads DateTime.MinValue until it is set.
 */
using System;

namespace Smart.Application.DTO.Encaminhamento;

public class DTOEncaminhamento
{
    public string? EncaminhamentoPsvNome { get; set; }
    public string? EncaminhamentoServico { get; set; }
    public string? EncaminhamentoStrSolic { get; set; }
    public string? EncaminhamentoStrAten { get; set; }
    public string? EncaminhamentoPriorid { get; set; }
    public string? EncaminhamentoStatus { get; set; }
    public string? EncaminhamentoObs { get; set; }
    public DateTime EncaminhamentoDthr { get; set; }
    public string? enc_lab_ext_orp { get; set; }

    /// <summary>
    /// These code fields are nullable, so an unset code stays null rather than becoming 0.
    /// </summary>
    public int? EncaminhamentoCod { get; set; }
    public string? EncaminhamentoStrSolicCod { get; set; }
    public string? EncaminhamentoStrAtenCod { get; set; }
    public int? EncaminhamentoEmpCod { get; set; }
}
