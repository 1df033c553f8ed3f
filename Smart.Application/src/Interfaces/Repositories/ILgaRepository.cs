/*
 * Declares one read: the Lga list for a given attribute.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ILgaRepository
{
    Task<List<Lga>> BuscarPaletaPorAtributoAsync(int atrDsc, short atrNum);
}
