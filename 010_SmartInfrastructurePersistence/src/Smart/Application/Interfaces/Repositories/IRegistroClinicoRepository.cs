using Smart.Application.DTO.Pac;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.RCL;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    public partial interface IRegistroClinicoRepository
    {
        /// <summary>
        /// Practitioner linked to the login, or null.
        /// </summary>
        public Task<Psv?> GetPsvByUsuarioAsync(string usrLogin);
        public Task<List<DTORegistroClinico>> GetRegistroClinicoAsync(DTOItemExame itemPedido);
        /// <summary>
        /// Patient of the request, or null.
        /// </summary>
        public Task<Pac?> GetPacByPedidoAsync(Pex pedido);
    }
}
