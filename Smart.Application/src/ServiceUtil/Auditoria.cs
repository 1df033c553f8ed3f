/*
 * Passes two audit operations straight through to the injected audit repository. IniciaQuery and
 * RealizaAuditoria each await the repository method of the same name and return its boolean
 * unchanged, keeping no state of their own.
 */
using System.Threading.Tasks;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.ServiceUtil
{
    public class Auditoria
    {
        private readonly IAuditoriaRepository _auditoriaRepository;
        public Auditoria(IAuditoriaRepository auditoriaRepository)
        {
            _auditoriaRepository = auditoriaRepository;
        }

        public async Task<bool> IniciaQuery()
        {
            return await _auditoriaRepository.IniciaQuery();
        }

        public async Task<bool> RealizaAuditoria()
        {
            return await _auditoriaRepository.RealizaAuditoria();
        }
    }
}
