/*
 * Lists every SetoresCache row. Each call takes a fresh context from the factory and disposes it
 * once the list is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class FusoHorarioRepository(
        IDbContextFactory<SmartDbContext> context,
        IUnitOfWork unitOfWork) : IFusoHorarioRepository
    {
        private readonly IDbContextFactory<SmartDbContext> _context = context;
        private readonly IUnitOfWork _unitOfWork = unitOfWork;

        public async Task<List<SetoresCache>> BuscarSetores()
        {
            // A context per call keeps concurrent calls off a shared DbContext; the returned
            // entities outlive it, so changes made to them are not saved through it.
            using var dbContext = _context.CreateDbContext();
            return await dbContext.SetoresCaches.ToListAsync();
        }
    }
}
