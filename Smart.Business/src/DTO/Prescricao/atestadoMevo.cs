/*
 * Plain data holder with no logic: an id, a type, short and full text, three dates and two boolean
 * flags that callers set and read when handling one certificate record.
 */
namespace Smart.Business.DTO.Prescricao;

public class atestadoMevo
{
    public int idPrescricaoAtestado { get; set; }
    public string tipo { get; set; }
    public string texto { get; set; }
    public string textoCompleto { get; set; }
    public DateTime dataAtestado { get; set; }
    public DateTime dataInicio { get; set; }
    public DateTime dataTermino { get; set; }
    public bool declaracaoComparecimento { get; set; }
    public bool campoLivre { get; set; }
}
