namespace Smart.Business.DTO.Recepcao;

///<summary>
///DTO com as informações dos registros da tabela TRCP.
///</summary>
public class DTORecepcao
{
    /// <summary>
    /// Both members may be null.
    /// </summary>
    public string? StrCod { get; set; }

    public string? StrNome { get; set; }
}
