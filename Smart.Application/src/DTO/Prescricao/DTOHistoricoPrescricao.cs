/*
 * Holds the rows of a prescription history and a paged wrapper for them. A row mixes Apm-level
 * header fields, Psc-level item fields, signature and situation text, and nested type-of-service,
 * staff and patient objects. It also holds two lists of the domain Psc entity, one for cancelled
 * items and one for items. The wrapper exposes the page under three separate list properties and
 * two sets of paging numbers. None of these sets is linked to the others.
 */
using System;
using System.Collections.Generic;
using Smart.Domain.Entities;

namespace Smart.Application.DTO.Prescricao;

public class DTOHistoricoPrescricao
{
    public short ApmNum { get; set; }
    public short? ApmHsp { get; set; }
    public int ApmPac { get; set; }
    public string? ApmTipo { get; set; }
    public DateTime? ApmDthr { get; set; }
    public string? Prestador { get; set; }
    public int? ApmCodIntegraNexodata { get; set; }
    public int? CdgSerie { get; set; }
    public int? CdgNum { get; set; }
    public string? IndAss { get; set; }
    public string? Assinante { get; set; }
    public DateTime? CdgDthr { get; set; }
    public int? QuantidadeItens { get; set; }
    public int? PscCpoeNum { get; set; }
    /// <summary>
    /// These lists hold domain Psc entities rather than DTOs, so this class depends on
    /// Smart.Domain.Entities. Neither list is initialized.
    /// </summary>
    public List<Psc> ItensCancelados { get; set; }
    public int? fptCod { get; set; }
    public string funPre { get; set; }
    public int? atdNum { get; set; }
    public string pacRegPrescricao { get; set; }
    public string pmepPrescricao { get; set; }
    public DateTime? pmepData { get; set; }
    public string sitPrescricao { get; set; }
    public string sitPrescricaoMotAnulacao { get; set; }
    public DateTime? pmepDataFeito { get; set; }
    public DTOHistoricoPrescricaoTipoAtendimento tipoAtendimento { get; set; }
    public DTOHistoricoPrescricaoFuncionario funcionarioPrescrito { get; set; }
    public DTOHistoricoPrescricaoFuncionario funcionarioCancelado { get; set; }
    public int PscPac { get; set; }
    public short PscHsp { get; set; }
    public short? PscApm { get; set; }
    public string PscCod { get; set; }
    public short PscNum { get; set; }
    public string PscNumRef { get; set; }
    public short? PscAsc { get; set; }
    public string PscTip { get; set; }
    public int? ApmPsv { get; set; }
    public int? ApmPcr { get; set; }
    public string Nome { get; set; }
    public string TipoPrescNome { get; set; }
    public DateTime? DtPsc { get; set; }
    public string ItHist { get; set; }
    /// <summary>
    /// RecordCount is carried on every row, independent of the wrapper's Total and TotalCount.
    /// </summary>
    public int RecordCount { get; set; }
    public List<Psc> Itens { get; set; }
    public DTOHistoricoPrescricaoPaciente paciente { get; set; }
    public int SecaoNum { get; set; }
}

public class DTOHistoricoPrescricaoPaginado
{
    /// <summary>
    /// Items is the only list that starts empty. Itens and Results remain null until they are set.
    /// </summary>
    public List<DTOHistoricoPrescricao> Items { get; set; } = new();
    public int Total { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
    public int TotalPages { get; set; }
    public List<DTOHistoricoPrescricao> Itens { get; set; }
    public int Pagina { get; set; }
    public int TamanhoPagina { get; set; }
    public List<DTOHistoricoPrescricao> Results { get; set; }
    /// <summary>
    /// TotalCount is nullable, unlike Total, so an unset count shows up as null instead of zero.
    /// </summary>
    public int? TotalCount { get; set; }
}
