/*
 * Reads patient-image access data and related checks from the database through EF Core, with
 * change tracking off for every query. The single-key lookup inner-joins Rcls with Smks on type
 * and code to add the confidentiality flag to the report fields. The batch lookups send each key
 * component as its own Contains list, so SQL can return mixed combinations of components. They
 * then keep only the exact requested tuples in memory. The remaining methods answer one narrow
 * question each: sample code, co-signature existence, user by login, and logins of a provider.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.ImagensPaciente;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Repositório de imagens do paciente - dados de acesso e verificações.
    /// </summary>
    public class ImagensPacienteRepository : IImagensPacienteRepository
    {
        /// <summary>
        /// Injected context shared by all methods; EF Core rejects a second query on it while one
        /// is still running, so callers must await each call before the next.
        /// </summary>
        private readonly SmartDbContext _context;

        public ImagensPacienteRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Busca dados de acesso da imagem via Rcl + Smk.
        /// </summary>
        public async Task<DTOImagensPacienteDadosAcesso?> BuscarDadosAcessoAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            // The inner join drops any Rcl with no Smk of the same type and code, so the result is
            // null both when the report is missing and when its Smk is missing; with no OrderBy, a
            // key matching several rows yields an unspecified one.
            var resultado = await _context.Rcls
                .AsNoTracking()
                .Join(
                    _context.Smks.AsNoTracking(),
                    rcl => new { Tipo = rcl.RclTpcod, Cod = rcl.RclCod },
                    smk => new { Tipo = smk.SmkTipo, Cod = smk.SmkCod },
                    (rcl, smk) => new { rcl, smk }
                )
                .Where(x => x.rcl.RclPac == rclPac
                         && x.rcl.RclTpcod == rclTpcod
                         && x.rcl.RclCod == rclCod
                         && x.rcl.RclDthr == rclDthr)
                .Select(x => new DTOImagensPacienteDadosAcesso
                {
                    RclPac = x.rcl.RclPac,
                    RclTpcod = x.rcl.RclTpcod,
                    RclCod = x.rcl.RclCod,
                    RclDthr = x.rcl.RclDthr,
                    RclStat = x.rcl.RclStat,
                    RclMed = x.rcl.RclMed,
                    RclBloqueio = x.rcl.RclBloqueio,
                    RclUsrLoginLibAuto = x.rcl.RclUsrLoginLibAuto,
                    RclPsvPrevCoAss = x.rcl.RclPsvPrevCoAss,
                    SmkIndSigiloso = x.smk.SmkIndSigiloso,
                    RclOsmSerie = x.rcl.RclOsmSerie,
                    RclOsm = x.rcl.RclOsm,
                    RclSmm = x.rcl.RclSmm
                })
                .FirstOrDefaultAsync();

            return resultado;
        }

        /// <summary>
        /// Busca múltiplos dados de acesso de uma vez.
        /// </summary>
        public async Task<List<DTOImagensPacienteDadosAcesso>> BuscarDadosAcessoLoteAsync(IReadOnlyCollection<(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)> chaves)
        {
            // Extrai componentes para SQL
            var pacientes = chaves.Select(x => x.rclPac).ToList();
            // Type code is not sent to SQL at all; it is checked only in the in-memory step below.
            var codigos = chaves.Select(x => x.rclCod).ToList();
            // Example: keys (1,"A","X",d1) and (2,"B","Y",d2) build lists [1,2], ["X","Y"],
            // [d1,d2], so SQL also matches a row (1,_,"Y",d2).
            var datas = chaves.Select(x => x.rclDthr).ToList();

            // An empty key collection gives empty lists, whose Contains matches nothing, so the
            // method returns an empty list.
            var query = _context.Rcls
                .AsNoTracking()
                .Join(
                    _context.Smks.AsNoTracking(),
                    rcl => new { Tipo = rcl.RclTpcod, Cod = rcl.RclCod },
                    smk => new { Tipo = smk.SmkTipo, Cod = smk.SmkCod },
                    (rcl, smk) => new { rcl, smk }
                )
                .Where(x => pacientes.Contains(x.rcl.RclPac)
                         && codigos.Contains(x.rcl.RclCod)
                         && datas.Contains(x.rcl.RclDthr));

            // This list may hold rows that were not requested; they are removed only after this
            // point.
            var dados = await query.Select(x => new DTOImagensPacienteDadosAcesso
            {
                RclPac = x.rcl.RclPac,
                RclTpcod = x.rcl.RclTpcod,
                RclCod = x.rcl.RclCod,
                RclDthr = x.rcl.RclDthr,
                RclStat = x.rcl.RclStat,
                RclMed = x.rcl.RclMed,
                RclBloqueio = x.rcl.RclBloqueio,
                RclUsrLoginLibAuto = x.rcl.RclUsrLoginLibAuto,
                RclPsvPrevCoAss = x.rcl.RclPsvPrevCoAss,
                SmkIndSigiloso = x.smk.SmkIndSigiloso,
                RclOsmSerie = x.rcl.RclOsmSerie,
                RclOsm = x.rcl.RclOsm,
                RclSmm = x.rcl.RclSmm
            }).ToListAsync();

            // Em memória, filtra de fato as tuplas exatas solicitadas (join mais restritivo).
            var solicitadas = chaves
                .Select(x => (x.rclPac, x.rclTpcod?.Trim(), x.rclCod?.Trim(), x.rclDthr))
                .ToHashSet();

            // Type and code are trimmed on both sides, so a stored "X " still matches a requested
            // "X"; patient and date must match exactly, and duplicate keys collapse in the set.
            return dados.Where(x => solicitadas.Contains((x.RclPac, x.RclTpcod?.Trim(), x.RclCod?.Trim(), x.RclDthr))).ToList();
        }

        /// <summary>
        /// Retorna quais itens do lote existem como itens de OS.
        /// </summary>
        public async Task<HashSet<(short osmSerie, int osm, int smmNum)>> BuscarItensComAccessionAsync(IReadOnlyCollection<(short osmSerie, int osm, int smmNum)> chaves)
        {
            // Item number is left out of SQL, so every item of each matching series and order pair
            // is loaded and then reduced in memory.
            var series = chaves.Select(x => x.osmSerie).ToList();
            var ordens = chaves.Select(x => x.osm).ToList();

            var itens = await _context.Smms.AsNoTracking()
                .Where(x => series.Contains(x.SmmOsmSerie)
                         && ordens.Contains(x.SmmOsm))
                .Select(x => new { x.SmmOsmSerie, x.SmmOsm, x.SmmNum })
                .ToListAsync();

            // Mantém só os itens solicitados.
            var solicitadas = chaves.ToHashSet();
            // The result holds only requested tuples that exist, with duplicates removed; an empty
            // input yields an empty set.
            return itens.Where(x => solicitadas.Contains((x.SmmOsmSerie, x.SmmOsm, x.SmmNum)))
                        .Select(x => (x.SmmOsmSerie, x.SmmOsm, x.SmmNum))
                        .ToHashSet();
        }

        /// <summary>
        /// Obtém o código da amostra do item de OS.
        /// </summary>
        public async Task<string?> BuscarCodigoAmostraItemOsAsync(short osmSerie, int osm, int smmNum)
        {
            // Null means either no such item or an item with no sample code; the two cases cannot
            // be told apart here.
            return await _context.Smms
                .AsNoTracking()
                .Where(x => x.SmmOsmSerie == osmSerie 
                         && x.SmmOsm == osm 
                         && x.SmmNum == smmNum)
                .Select(x => x.SmmCodAmostra)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Verifica se existe assinatura de co-assinatura/liberação.
        /// </summary>
        public async Task<bool> ExisteCoAssinaturaAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr, int psvCod)
        {
            // Strings are compared as passed, without the trimming the batch lookup applies, and
            // AnyAsync stops at the first match.
            return await _context.Coass
                .AsNoTracking()
                .AnyAsync(x => x.CoassRclPac == rclPac
                            && x.CoassRclTpcod == rclTpcod
                            && x.CoassRclCod == rclCod
                            && x.CoassRclDthr == rclDthr
                            && x.CoassPsvPrevCoAss == psvCod);
        }

        /// <summary>
        /// Busca usuário pelo login.
        /// </summary>
        public async Task<Usr?> BuscarUsuarioPorLoginAsync(string login)
        {
            // Returns null when no user has this login; if several do, an arbitrary first one is
            // returned.
            return await _context.Usrs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.UsrLogin == login);
        }

        /// <summary>
        /// Busca logins de usuários vinculados a um prestador.
        /// </summary>
        public async Task<List<string>> BuscarLoginsDoPrestadorAsync(int psvCod)
        {
            // An unknown provider code yields an empty list, not null.
            return await _context.Usrs
                .AsNoTracking()
                .Where(x => x.UsrPsv == psvCod)
                .Select(x => x.UsrLogin!)
                .ToListAsync();
        }
    }
}
