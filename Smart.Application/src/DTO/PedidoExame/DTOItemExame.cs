using Smart.Domain.Entities;
using System;

namespace Smart.Application.DTO.PedidoExame;

public class DTOItemExame
{
    public int ExsItemId { get; set; }

    public decimal ExsExmCod { get; set; }

    public int ExsPexPac { get; set; }

    public DateTime ExsPexDthr { get; set; }

    public string? ExsObs { get; set; }

    public decimal? ExsQtde { get; set; }
    public string? ExmNome { get; set; }
    public string? ExsPedInt { get; set; }
    public string? ExmPedInterno { get; set; }
    public string? ExsIndUrg { get; set; }

    /*
     * Adicionando o ORP_NUM do SMARTPAC DO Exame para caso haja o cancelamento e possível sincronizia com o SMARTSMK
     */
    public string? ExsHorExec { get; set; }
    public int? ExsOrpNum { get; set; }
    public int? SmkQtdFree { get; set; }
    public int? SmkQtdFreeUtilizada { get; set; }
    
    /*
     * Dados do cadastro de Exame
     */
    public DTOExames? Exm { get; set; }
    
    /*
     * Adicionei para casos de robos de exames
     */
    public int? ExsHspNum { get; set; }
    public string? ExsIndPrt { get; set; }
    public string? ExsIndGerarValor { get; set; }
    public int? ExsItemPai { get; set; }
    public bool? ExsRclVinculo { get; set; }
    public string? ExsCodConv { get; set; }
    public Pex Pex { get; set; }
    public Smart.Domain.Entities.Exs Exs { get; set; }
    public short OsmSerie { get; set; }
    public int? OsmNum { get; set; }
    public string Item { get; set; }
    public ExmSub Exame { get; set; }
}
