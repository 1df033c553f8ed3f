 /*
  * Outcome of a restriction check: allowed, form required, optional message.
  */
 namespace Smart.Application.DTO.Prescricao;

public class DTORestricaoCcih
{
    public bool Permitido { get; set; }
    public bool RequerFormulario { get; set; }
    public string? Mensagem { get; set; }
}
