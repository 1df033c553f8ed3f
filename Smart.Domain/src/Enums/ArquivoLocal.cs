namespace Smart.Domain.Enums;

/// <summary>
/// Origem de um arquivo listado para o paciente; imagens usam o mesmo código do tipo IMG.
/// </summary>
public static class ArquivoLocal
{
    public const string Imagem = "IMG";
}
