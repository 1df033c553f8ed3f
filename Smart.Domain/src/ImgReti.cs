namespace Smart.Domain.Entities;

/// <summary>
/// Imagem do paciente como a listagem de arquivos a devolve.
/// </summary>
public class ImgReti
{
    public decimal? ImgCod { get; set; }
    public string ImgNome { get; set; }
    public string ImgTipo { get; set; }
    public DateTime? ImgDthr { get; set; }
    public string ImgUsuario { get; set; }
    public string ImgDelLogica { get; set; }
    public string ImgExtensao { get; set; }
    public int? ImgCaxId { get; set; }
    public string ImgTipoDoc { get; set; }
    public int? ImgPrioridade { get; set; }
}
