/*
 * Three nullable lookups: two give an int? number per pacReg, and one gives a string per strCod.
 */
namespace Smart.Application.Interfaces.Repositories;

public interface IProntuarioRepository
{
    Task<int?> ObterNumeroProntuarioStrAsync(int? pacReg);
    Task<int?> ObterNumeroProntuarioNppAsync(int? pacReg, string? sUnidade);
    Task<string?> BuscarStrProntStrCodAsync(string? strCod);
}
