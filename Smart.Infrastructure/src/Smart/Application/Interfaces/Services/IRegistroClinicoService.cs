/*
 * Service contract for clinical-record data: the Psv tied to a user login, and the full
 * clinical-record list built from exam requests selected by a DTOPedidoExame filter, where the
 * token may be omitted.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.RCL;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Services
{
    public interface IRegistroClinicoService
    {
        Task<Psv?> GetPsvByUsuarioAsync(string usrLogin);

        Task<List<DTORegistroClinico>> GetRegistroClinicoCompletoAsync(
            DTOPedidoExame filtro,
            string? token = null);
    }
}
