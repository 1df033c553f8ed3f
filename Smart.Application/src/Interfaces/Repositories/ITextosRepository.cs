/*
 * Declares one query returning the Cab text rows that match a DTOTexto filter.
 */
using Smart.Application.DTO.Textos;
using Smart.Domain.Entities;


namespace Smart.Application.Interfaces.Repositories;

public interface ITextosRepository
{
    Task<List<Cab>> BuscarTextosContendoAsync(DTOTexto filtro);
}
