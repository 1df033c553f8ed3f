/*
 * Holds only the non-nullable name of one favourite atestado entry.
 */
namespace Smart.Application.DTO.Atestado;

public class DTOAtestadoFavorito
{
    public string Nome { get; set; } = null!;
}
