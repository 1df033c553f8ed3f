using Smart.Application.DTO.PedidoExame;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IPedidoExameRepository
    {
        /// <summary>
        /// Filtered, non-deleted requests; see the implementation for which filter values mean
        /// "ignore".
        /// </summary>
        public Task<List<Pex>> GetPedidoExameAsync(DTOPedidoExame filtro);
        /// <summary>
        /// Requests for one patient with doctor details; both date bounds optional and inclusive.
        /// </summary>
        public Task<List<(Pex Pex, string PsvNome, string PsvTrat, int PsvCod, string PsvTipo)>> GetPedidosByPacAsync(int pacReg, DateTime? dthrInicio, DateTime? dthrFim);

        public Task<List<DTOItemExame>> GetItensByPedidoExameAsync(Pex pedido);
        /// <summary>
        /// Null when no rule exists for that code and quantity.
        /// </summary>
        public Task<ExmInc?> GetExmIncByExmCodQtAsync(decimal exmCod, int qt);

    }
}
