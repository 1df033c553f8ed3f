using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.PedidoExame;

public class DTOPedidoExame
{
    public int PexPac { get; set; }

    public short? PexHsp { get; set; }
    public int? PexMed { get; set; }
    public string PexMedNome { get; set; }

    public DateTime PexDthr { get; set; }

    public DateTime PexDthrAgenda { get; set; }
    public string? PexObs { get; set; }
    public DateTime? PexDthrDigit { get; set; }
    public string? PexDelMotivo { get; set; }
    public List<DTOItemExame> exss { get; set; }
    public int OdontoCod { get; set; }
    public string? StrCod { get; set; }

    /*
     * Adicionando o ORP_SERIE e ORP_NUM do SMARTPAC da Pedido de Exame para caso haja a exclusao entao retornar ao SMARTSMKA a Serie e Numero da SADT de Origem para ela ser cancelada
     */
    public short? PexOsmSerie { get; set; }
    public int? PexOsmNum { get; set; }

    /*
     * Adicionando Exames SADT
     */
    public string? PexPedMarc { get; set; }
    public string? PexIndUrg { get; set; }
    public string? PexCid { get; set; }
    public string? PexJustifRetroativa { get; set; }

    /*
     * Adicionando para consultas
     */
    public DateTime? datainicio { get; set; }
    public DateTime? datafim { get; set; }
    public string PexSolic { get; set; }
    public string PexTpatd { get; set; }
    public int? PexPsv { get; set; }
    public string PexPrior { get; set; }
    public string PexLocInternacao { get; set; }
    public int? PexSetorSol { get; set; }
}
