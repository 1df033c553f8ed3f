/*
 * One guide line with nested service, insurer and provider objects; qtdeSolicitada is null when
 * not given. All valor fields, valorTotal included, are ints, so they cannot hold a fractional
 * amount.
 */
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.VelvibexConnect;

namespace Smart.Application.DTO.Guia;

public class DTOGuiaItem
{
    public string idExterno { get; set; }
    public string? servicoCodigo { get; set; }
    public string nomeCategoria { get; set; }
    public DTOServico serv { get; set; }
    public DTOGuiaConvenio convenio { get; set; }
    public DTOPrestador prestador { get; set; }
    public int? qtdeSolicitada { get; set; }
    public int valorCh { get; set; }
    public int valorCo { get; set; }
    public int valorFilme { get; set; }
    public int valorIndireto { get; set; }
    public int valorMaterial { get; set; }
    public int valorMedicamento { get; set; }
    public int valorTotal { get; set; }
}
