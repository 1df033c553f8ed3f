/*
 * Gives the partial class a constructor that sets Codigo and an optional Nome.
 */
namespace Smart.Application.DTO.RegistroClinico;

public partial class DTOTipoEspecialidade
{
    public DTOTipoEspecialidade(string codigo, string? nome)
    {
        Codigo = codigo;
        Nome = nome;
    }
}
