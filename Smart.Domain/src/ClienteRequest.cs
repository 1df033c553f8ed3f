namespace Smart.Domain.Entities;

public class ClienteRequest
{
    /// <summary>
    /// Site is the key field; unit and environment may be left null.
    /// </summary>
    public string site { get; set; }  // campo principal, obrigatório
    public string? unidade { get; set; } // opcional
    public string? ambiente { get; set; } // opcional
}
