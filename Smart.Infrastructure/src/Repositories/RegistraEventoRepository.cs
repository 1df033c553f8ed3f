/*
 * Adds event rows (EVT) to the shared context and checks whether an event already exists for a
 * given time and user.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class RegistraEventoRepository : IRegistraEventoRepository
    {
        private readonly SmartDbContext _context;

        public RegistraEventoRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Only tracks the event. It is saved when the caller commits the context.
        /// </summary>
        public async Task InserirAsync(Smart.Domain.Entities.Evt evt)
        {
            await _context.Evts.AddAsync(evt);
        }

        /// <summary>
        /// Matches only on an exact timestamp and login pair. Read without tracking, so it does not
        /// see events added but not yet saved.
        /// </summary>
        public async Task<bool> ExisteEventoAsync(DateTime dataHora, string usrLogin)
        {
            return await _context.Evts.AsNoTracking().AnyAsync(e => e.EvtDthr == dataHora && e.EvtUsrLogin == usrLogin);
        }
    }
}
