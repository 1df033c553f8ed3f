/*
 * A message record whose six strings start as string.Empty, not null, unless a caller assigns
 * null.
 */
namespace Smart.Application.Interfaces.Services;

public class DTOMensagemSuporteClinico
{
    public string TipoRetorno { get; set; } = string.Empty;
    public string Gravidade { get; set; } = string.Empty;
    public string Categoria { get; set; } = string.Empty;
    public string MensagemAviso { get; set; } = string.Empty;
    public string ClassificacaoDoc { get; set; } = string.Empty;
    public string NomeDroga { get; set; } = string.Empty;
}
