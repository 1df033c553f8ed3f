/*
 * Declares one async read returning the list of SetoresCache entities.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IFusoHorarioRepository
{
    Task<List<SetoresCache>> BuscarSetores();
}
