using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.ControleSinaisVitais.Peso;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.ControlePeso;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Repository responsável pelos acessos ao banco SQL Server referentes a Controle de Peso
    /// </summary>
    public class ControlePesoRepository : IControlePesoRepository
    {
        private readonly SmartDbContext _context;
        public ControlePesoRepository(SmartDbContext context)
        {
            _context = context;
        }
        /// <summary>
        /// Query que traz o Peso do paciente do banco de sqlserver
        /// </summary>
        /// <returns>lista de peso</returns>
        public async Task<List<DTOControlePeso>> BuscarSinaisVitaisPeso(int codPaciente)
        {
            var query = _context.HPes.AsQueryable();

            // A code of zero or below applies no filter and returns readings of every patient.
            if (codPaciente > 0)
            {
                query = query.Where(x => x.HPesPacReg == codPaciente);
            }

            var pesoList = await query
                .OrderByDescending(x => x.HPesDthr).AsNoTracking()
                .ToListAsync();

            return HpeDTOControlePeso.ToDtoList(pesoList);
        }
        /// <summary>
        /// Grava no banco de sqlserver um registro de peso
        /// </summary>
        public async Task GravarSinaisVitaisPeso(Domain.Entities.HPe peso)
        {
            // This only starts tracking the new entity; nothing reaches the database until the
            // caller saves the context.
            await _context.HPes.AddAsync(peso);
        }
        /// <summary>
        /// Query que traz a maior chave de peso do paciente do banco de sqlserver
        /// </summary>
        /// <returns>maior codigo de peso do paciente</returns>
        public async Task<int> BuscarMaiorChavePaciente(int paciente)
        {
            var codigoBd = await _context.HPes
                .Where(x => x.HPesPacReg == paciente)
                .AsNoTracking()
                .Select(f => (int?)f.HPesId).MaxAsync();

            // With no readings for the patient, the max of the nullable ids is null, so this
            // returns 0.
            return codigoBd.GetValueOrDefault();
        }


        /// <summary>
        /// Query que traz o peso do paciente atraves do Id no sqlserver.
        /// </summary>
        /// <returns>Peso por Id</returns>
        public async Task<DTOControlePeso?> BuscarPesoPorId(int paciente, int id)
        {
            // The patient must match as well as the id, so an id belonging to another patient
            // yields null.
            var entity = await _context.HPes
             .Where(x => x.HPesPacReg == paciente && x.HPesId == id)
             .AsNoTracking()
             .FirstOrDefaultAsync();

            if (entity is null)
            {
                return null;
            }

            return HpeDTOControlePeso.ToDto(entity);
        }

        /// <summary>
        /// Atualiza o peso do paciente atraves do Id
        /// </summary>
        public async Task AtualizarSinaisVitaisPeso(Domain.Entities.HPe peso)
        {
            // Update attaches the entity if detached and marks all its columns modified; the write
            // happens only when the context is saved.
            _context.HPes.Update(peso);
        }
        /// <summary>
        /// Deleta o peso do paciente atraves do Id
        /// </summary>
        public async Task<bool> DeletarSinaisVitaisPeso(int paciente, int id)
        {
            // This query is tracked, unlike the reads, because Remove needs the tracked entity to
            // mark it deleted.
            var peso = await _context.HPes
                .Where(x => x.HPesPacReg == paciente && x.HPesId == id)
                .FirstOrDefaultAsync();

            if (peso is null)
            {
                return false;
            }

            // The row is only marked deleted; true means it was found, not that the delete was
            // saved.
            _context.HPes.Remove(peso);

            return true;
        }
    }
}
