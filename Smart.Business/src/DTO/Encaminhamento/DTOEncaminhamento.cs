/*
 * Plain data holder for one Encaminhamento record, made of optional strings and codes plus one
 * non-nullable timestamp. Callers set and read the properties directly.
 */
using System;
using Smart.Business.DTO.Icd10;

namespace Smart.Business.DTO.Encaminhamento;

public class DTOEncaminhamento
{
    public string? EncaminhamentoPsvNome { get; set; }

    public string? EncaminhamentoServico { get; set; }

    public string? EncaminhamentoStrSolic { get; set; }

    public string? EncaminhamentoStrAten { get; set; }

    public string? EncaminhamentoPriorid { get; set; }

    public string? EncaminhamentoStatus { get; set; }

    public string? EncaminhamentoObs { get; set; }

    /// <summary>
    /// This is non-nullable, so a value that is never set reads as DateTime.MinValue instead of
    /// null.
    /// </summary>
    public DateTime EncaminhamentoDthr { get; set; }

    public int? EncaminhamentoCod { get; set; }

    public string? EncaminhamentoStrSolicCod { get; set; }

    public string? EncaminhamentoStrAtenCod { get; set; }

    public int? EncaminhamentoEmpCod { get; set; }
    
    /// <summary>
    /// Unlike the other members this one is in snake_case, so its serialized name differs in style
    /// from the rest.
    /// </summary>
    public string? enc_lab_ext_orp { get; set; }
}
