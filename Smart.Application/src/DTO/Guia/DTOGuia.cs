/*
 * A guide with its ids and type; itens starts as an empty list, so it is never null on a new
 * instance.
 */
namespace Smart.Application.DTO.Guia.ConsultaGuiaSp;

public class DTOGuia
{
    public string idExterno { get; set; }
    public string codigoWorkflow { get; set; }
    public string guiaCodigo { get; set; }
    public string tipoGuia { get; set; }
    public List<DTOGuiaItem> itens { get; set; } = new List<DTOGuiaItem>();
}
