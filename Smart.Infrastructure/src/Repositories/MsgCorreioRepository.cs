/*
 * Adds a Msg entity to the shared SmartDbContext without saving. Nothing is written until the
 * caller commits the context.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class MsgCorreioRepository(SmartDbContext context) : IMsgCorreioRepository
    {
        public async Task AddAsync(Msg msg)
        {
            await context.AddAsync(msg);
        }
        /// <summary>
        /// Synchronous variant of AddAsync. It also only marks the entity for insertion.
        /// </summary>
        public  void Add(Msg msg)
        {
             context.Add(msg);
        }
    }

}
