/*
 * Reads tooth records for the odontogram through the injected SmartDbContext. One method lists
 * teeth by whether they are deciduous, and the other maps one tooth's face columns from raw SQL
 * into a DTODenteFaces. The only state they share is the context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Application.DTO.OdontogramaMod;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class DenteRepository : IDenteRepository
    {
        private readonly SmartDbContext _context;

        public DenteRepository(SmartDbContext context)
        {
            _context = context;
        }


        public async Task<List<Dente>> BuscarDentesPorDeciduoAsync(bool deciduo)
        {
            // The boolean is turned into the stored text flag, so true matches rows whose
            // DenteDeciduo is "S" and false matches "N".
            return await _context.Dentes
         .Where(x => x.DenteDeciduo == (deciduo ? "S" : "N"))
         .AsNoTracking()
         .ToListAsync();
        }

        public async Task<DTODenteFaces> BuscarFacesPorDenteCodAsync(int denteCod)
        {
            // SqlQuery takes the interpolated string as a FormattableString, so denteCod is sent
            // as a parameter and is not spliced into the SQL text.
            var result = await _context.Database.SqlQuery<DTODenteFaces>($@"
                        SELECT         
                        d.DENTE_COD AS DenteCod,
                              d.DENTE_NUM AS DenteNum,      
                              d.DENTE_DESC AS DenteDesc,
                              d.dente_deciduo AS DenteDeciduo,
                              d.DENTE_VESTIFACE AS DenteVestiface,
                              d.DENTE_OCLUSIFACE AS DenteOclusiface,
                              d.DENTE_LINGUALFACE AS DenteLingualface,
                              d.DENTE_DISTALFACE AS DenteDistalface,
                              d.DENTE_MESIALFACE AS DenteMesialface,
                              d.DENTE_IMAGEM AS DenteImagem
                             
                         FROM 
                         dentes d
                         where d.DENTE_COD = { denteCod }
                 ").FirstOrDefaultAsync();
 
            // When no tooth has that code, callers get a DTO holding only the requested code
            // instead of null.
            return result ?? new DTODenteFaces { DenteCod = denteCod };

        }
    }
}
