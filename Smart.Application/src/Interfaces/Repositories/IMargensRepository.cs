/*
 * Declares lookups that resolve a Ppl id from a Cab or a report query and then load that Ppl.
 */
using Smart.Application.DTO.Impressao;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IMargensRepository
{
    Task<int?> BuscarPplIdDoCabAsync(string cabTipo, string cabStrCod);
    Task<int?> BuscarPplIdDoLaudoAsync(DTOConsultaMargens consulta);
    Task<Ppl?> BuscarPplAsync(int pplId);
}
