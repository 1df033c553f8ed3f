/*
 * Describes a request as data: url, metodo, a list of headers as key/value pairs and an optional
 * body. Because headers is a list, the same key can repeat.
 */
namespace Smart.Application.DTO.Requisicao;

public class DTOHeader
{          
    public string key { get; set; }
    public string value { get; set; }
}

public class DTORequisicao
{
    public string url { get; set; }
    public string metodo { get; set; }
    public List<DTOHeader> headers { get; set; }
    public string? body { get; set; }
}
