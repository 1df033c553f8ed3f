namespace Smart.Application.DTO.RegistroClinico;

/// <summary>
/// Cada item representa um campo alterado no formulário.
/// "antes"  = valor anterior (z_antes do JS)
/// "depois" = valor atual     (z_depois do JS)
/// </summary>
public class DtoDadosRecebidosFormulario
{
    /// <summary>
    /// A field left unchanged is expected not to appear, since each item stands for one altered
    /// field.
    /// </summary>
    public string campo   { get; set; }   // id do campo no DOM (chave para update/insert)
    public string antes   { get; set; }   // valor antes da edição
    public string depois  { get; set; }   // valor após a edição
}
