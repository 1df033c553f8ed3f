/*
 * Holds header fields keyed by PexPac and PexDthr, with optional guide, admission, disease,
 * accident and observation values. DTOOpmePedido embeds one as Cabecalho.
 */
using System;

namespace Smart.Application.DTO.Opme;

public class DTOOpmeCabecalho
{
    public int PexPac { get; set; }
    public DateTime PexDthr { get; set; }
    public string? NumeroGuia { get; set; }
    public int? Diarias { get; set; }
    public DateTime? ProvavelAdmissao { get; set; }
    public string? RegimeInternacao { get; set; }
    public string? TipoInternacao { get; set; }
    /// <summary>
    /// UsoQuimioterapico is a plain bool, so it reads false when not sent.
    /// </summary>
    public bool UsoQuimioterapico { get; set; }
    public string? TipoDoenca { get; set; }
    public int? TempoDoenca { get; set; }
    public string? EscalaDoenca { get; set; }
    public int? TipoAcidente { get; set; }
    public string? Carater { get; set; }
    public string? UnidadeExecutante { get; set; }
    public string? CodOperadora { get; set; }
    public string? Observacao { get; set; }
}
