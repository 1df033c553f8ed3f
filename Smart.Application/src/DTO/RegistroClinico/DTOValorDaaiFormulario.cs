namespace Smart.Application.DTO.RegistroClinico;

public class DTOValorDaaiFormulario
{
    public int DscCod { get; set; }
    public short AtrNum { get; set; }
    public string AtrTipo { get; set; }
    /// <summary>
    /// Valor may hold a JSON string or a plain value, so readers must check AtrTipo before parsing.
    /// </summary>
    public string? Valor { get; set; } // pode vir JSON string ou valor simples
}
