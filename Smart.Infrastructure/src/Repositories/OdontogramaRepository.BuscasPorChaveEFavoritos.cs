/*
 * Runs lookups and favourite-procedure queries for the odontogram against the shared EF Core
 * _context. Most reads use AsNoTracking, so callers get detached snapshots; the two "ComTracking"
 * methods return tracked entities that a later SaveChanges on the same context will persist. Each
 * favourite query starts from a professional's SmkPsvFav rows with SmkPosicao 0, inner-joins them
 * to Smks and projects the procedure into DTOOdontoProcedimento; the queries differ only in the
 * region filter. The "Outros" query also records each procedure's charting in an in-memory
 * dictionary held by the repository instance and then computes the blocked flag from it, so
 * recording must come before validation. Add and remove only stage changes in the context and
 * leave saving them to the caller.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRepository : IOdontogramaRepository
    {
        /// <summary>
        /// Matches on all four parts of the Rcl key and, unlike most lookups here, keeps the entity
        /// tracked, so edits made by the caller are written by the next SaveChanges on this
        /// context. Returns null when no row matches.
        /// </summary>
        public async Task<Rcl?> BuscarRclPorChaveComTrackingAsync(
            int rclPac,
            string rclTpcod,
            string rclCod,
            DateTime rclDthr)
        {
            return await _context.Rcls
                .FirstOrDefaultAsync(x => x.RclPac == rclPac
                                       && x.RclTpcod == rclTpcod
                                       && x.RclCod == rclCod
                                       && x.RclDthr == rclDthr);
        }

        /// <summary>
        /// Looks up the plan link by the same four-part Rcl key used by
        /// BuscarRclPorChaveComTrackingAsync. The result is read-only, because changes to it are
        /// not tracked.
        /// </summary>
        public async Task<OdontoPlanoRcl?> BuscarOdontoPlanoRclPorRclAsync(
            int rclPac,
            string rclTpcod,
            string rclCod,
            DateTime rclDthr)
        {
            return await _context.OdontoPlanoRcls
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.RclPac == rclPac
                                       && x.RclTpcod == rclTpcod
                                       && x.RclCod == rclCod
                                       && x.RclDthr == rclDthr);
        }

        /// <summary>
        /// The serie and number parameters are nullable. Under EF Core's default relational null
        /// semantics, passing null matches rows whose column is NULL rather than matching nothing.
        /// </summary>
        public async Task<OdontoPlano?> BuscarOdontoPlanoPorChaveAsync(int planoCod, short? osmSerie, int? osmNum, int? smmNum)
        {
            return await _context.OdontoPlanos
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.PlanoCod == planoCod && x.OsmSerie == osmSerie && x.OsmNum == osmNum && x.SmmNum == smmNum);
        }
        public async Task<OdontoRaiz?> BuscarOdontoRaizPorCodAsync(int odontoRaizCod)
        {
            return await _context.OdontoRaizs
                .AsNoTracking()
                .FirstOrDefaultAsync(d => d.OdontoRaizCod == odontoRaizCod);
        }
        public async Task<OdontoArcada?> BuscarOdontoArcadaPorCodAsync(int odontoArcadaCod)
        {
            return await _context.OdontoArcadas
                .AsNoTracking()
                .FirstOrDefaultAsync(d => d.OdontoArcadaCod == odontoArcadaCod);
        }
        public async Task<OdontoHemiarco?> BuscarOdontoHemiarcoPorCodAsync(int odontoHemiarcoCod)
        {
            return await _context.OdontoHemiarcos
                .AsNoTracking()
                .FirstOrDefaultAsync(d => d.OdontoHemiarcoCod == odontoHemiarcoCod);
        }
        public async Task<OdontoSextante?> BuscarOdontoSextantePorCodAsync(int odontoSextanteCod)
        {
            return await _context.OdontoSextantes
                .AsNoTracking()
                .FirstOrDefaultAsync(d => d.OdontoSextanteCod == odontoSextanteCod);
        }
        public async Task<OdontoLocal?> BuscarOdontoLocalPorIdAsync(int odontoLocalId)
        {
            return await _context.OdontoLocals
                .AsNoTracking()
                .FirstOrDefaultAsync(d => d.OdontoLocalId == odontoLocalId);
        }
        /// <summary>
        /// The column is cast to int and compared with a nullable short. A null osmSerie or osmNum
        /// therefore only matches rows where those columns are NULL.
        /// </summary>
        public async Task<Osm?> BuscarOsmPorChaveAsync(short? osmSerie, int? osmNum)
        {
            return await _context.Osms
                .AsNoTracking()
                .FirstOrDefaultAsync(x => (int)x.OsmSerie == osmSerie && x.OsmNum == osmNum);
        }

        public async Task<Cdg?> BuscarCdgPorChaveAsync(short? cdgSerie, int? cdgNum)
        {
            return await _context.Cdgs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CdgSerie == cdgSerie && x.CdgNum == cdgNum);
        }

        public async Task<Ctf?> BuscarCtfPorCodETipoAsync(string ctfCod, string ctfTipo)
        {
            return await _context.Ctfs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CtfCod == ctfCod && x.CtfTipo == ctfTipo);
        }

        public async Task<Csmk?> BuscarCsmkPorCodAsync(int csmkCod)
        {
            return await _context.Csmks
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CsmkCod == csmkCod);
        }

        /// <summary>
        /// Looks up the Agm row by the OSM it points to. No ordering is applied, so if several rows
        /// share one OSM, the row returned is not defined.
        /// </summary>
        public async Task<Agm?> BuscarAgmPorOsmAsync(short? osmSerie, int? osmNum)
        {
            return await _context.Agms
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.AgmOsmNum == osmNum && x.AgmOsmSerie == osmSerie);
        }

        // Atalho: retorna as RCD sem tracking para carregar dentes/arcadas/hemiarcos.
        public async Task<List<Rcd>> BuscarRcdsPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            // Returns an empty list, never null, when the Rcl has no Rcd rows.
            return await _context.Rcds
                .AsNoTracking()
                .Where(r => r.RcdRclPac == rclPac
                         && r.RcdRclTpcod == rclTpcod
                         && r.RcdRclCod == rclCod
                         && r.RcdRclDthr == rclDthr)
                .ToListAsync();
        }

        // Buscar Nome do Psv por PsvCod
        public async Task<string?> BuscarNomePsvPorCodAsync(int psvCod)
        {
            // Projects only the name, so the whole row is never loaded. Null means no Psv has that
            // code, or its name is null.
            return await _context.Psvs.AsNoTracking().Where(x => x.PsvCod == psvCod).Select(x => x.PsvNome).FirstOrDefaultAsync();
        }

        public async Task<string?> BuscarNomePacPorRegAsync(int pacReg)
        {
            return await _context.Pacs.AsNoTracking().Where(x => x.PacReg == pacReg).Select(x => x.PacNome).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Filters by plan only. With several face rows for one plan and no ordering, which row
        /// comes back is not defined.
        /// </summary>
        public async Task<OdontoPlanoDenteFace?> BuscarOdontoPlanoDenteFacePorPlanoAsync(int planoCod)
        {
            return await _context.OdontoPlanoDenteFaces
                .AsNoTracking()
                .FirstOrDefaultAsync(o => o.OdontoPlano == planoCod);
        }

        public async Task<string?> BuscarNomeFacePorCodAsync(int faceCod)
        {
            return await _context.Faces
                .AsNoTracking()
                .Where(f => f.FaceCod == faceCod)
                .Select(f => f.FaceNome)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Tooth-level favourites: keeps only procedures for this DenteSu that have no arcada
        /// (ArcadaCod null or 0). Because the join is inner, favourites whose SmkCod has no Smks
        /// row are dropped. SmkValido stays null; this list does not go through the blocked check.
        /// </summary>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosPorDenteAsync(int denteSu, int psvCod)
        {
            return await _context.SmkPsvFavs
                .AsNoTracking()
                .Where(sf => sf.PsvCod == psvCod && sf.SmkPosicao == 0) // SmkPosicao = 0 = Somente Item da Lista (Dente)
                .Join(_context.Smks,
                      sf => sf.SmkCod,
                      s => s.SmkCod,
                      (sf, s) => s)
                .Where(s => s.DenteSu == denteSu && (s.ArcadaCod == null || s.ArcadaCod == 0))
                .Select(s => new DTOOdontoProcedimento
                {
                    SmkCod = s.SmkCod,
                    SmkExibR3 = s.SmkExibLs,
                    SmkQuadrante = s.QuadranteSq,
                    SmkSextante = s.SextanteSt,
                    SmkHemiarco = s.HemiarcoHa,
                    SmkFace = s.FaceSf ?? (sbyte)0,
                    SmkRaizMesial = s.RaizMesial,
                    SmkRaizPalatina = s.RaizPalatinaLingual,
                    SmkRaizDistal = s.RaizDistal,
                    SmkArcadas = s.QuantArcadaAr,
                    SmkDentes = s.QuantDenteDe,
                    SmkFaces = s.QuantArcadaAr,
                    SmkRaizes = s.QuantRaizRa,
                    SmkValido = null
                })
                .ToListAsync();
        }
        /// <summary>
        /// Same pipeline as the tooth query, but it filters on ArcadaCod only and ignores DenteSu.
        /// SmkArcadas takes the arcada code, with a null code read as 0.
        /// </summary>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosPorArcadaAsync(int arcadaCod, int psvCod)
        {
            return await _context.SmkPsvFavs
                .AsNoTracking()
                .Where(sf => sf.PsvCod == psvCod && sf.SmkPosicao == 0) // SmkPosicao = 0 = Somente Item da Lista (Dente)
                .Join(_context.Smks,
                      sf => sf.SmkCod,
                      s => s.SmkCod,
                      (sf, s) => s)
                .Where(s => s.ArcadaCod == arcadaCod)
                .Select(s => new DTOOdontoProcedimento
                {
                    SmkCod = s.SmkCod,
                    SmkExibR3 = s.SmkExibLs,
                    SmkQuadrante = s.QuadranteSq,
                    SmkSextante = s.SextanteSt,
                    SmkHemiarco = s.HemiarcoHa,
                    SmkFace = s.FaceSf ?? (sbyte)0,
                    SmkRaizMesial = s.RaizMesial,
                    SmkRaizPalatina = s.RaizPalatinaLingual,
                    SmkRaizDistal = s.RaizDistal,
                    SmkArcadas = s.ArcadaCod ?? 0,
                    SmkDentes = s.QuantDenteDe,
                    SmkFaces = s.QuantArcadaAr,
                    SmkRaizes = s.QuantRaizRa,
                    SmkValido = null
                })
                .ToListAsync();
        }
        /// <summary>
        /// Filters on HemiarcoHa equal to the given code. The ?? 0 in the projection therefore
        /// never applies to rows that pass the filter.
        /// </summary>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosPorHemiarcoAsync(int hemiarcoCod, int psvCod)
        {
            return await _context.SmkPsvFavs
                .AsNoTracking()
                .Where(sf => sf.PsvCod == psvCod && sf.SmkPosicao == 0) // SmkPosicao = 0 = Somente Item da Lista (Dente)
                .Join(_context.Smks,
                      sf => sf.SmkCod,
                      s => s.SmkCod,
                      (sf, s) => s)
                .Where(s => s.HemiarcoHa == hemiarcoCod)
                .Select(s => new DTOOdontoProcedimento
                {
                    SmkCod = s.SmkCod,
                    SmkExibR3 = s.SmkExibLs,
                    SmkQuadrante = s.QuadranteSq,
                    SmkSextante = s.SextanteSt,
                    SmkHemiarco = s.HemiarcoHa ?? 0,
                    SmkFace = s.FaceSf ?? (sbyte)0,
                    SmkRaizMesial = s.RaizMesial,
                    SmkRaizPalatina = s.RaizPalatinaLingual,
                    SmkRaizDistal = s.RaizDistal,
                    SmkArcadas = s.ArcadaCod ?? 0,
                    SmkDentes = s.QuantDenteDe,
                    SmkFaces = s.QuantArcadaAr,
                    SmkRaizes = s.QuantRaizRa,
                    SmkValido = null
                })
                .ToListAsync();
        }
        /// <summary>
        /// Filters on SextanteSt equal to the given code. Apart from that filter, the row
        /// projection is the same as in the arcada and hemiarco queries.
        /// </summary>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosPorSextanteAsync(int sextanteCod, int psvCod)
        {
            return await _context.SmkPsvFavs
                .AsNoTracking()
                .Where(sf => sf.PsvCod == psvCod && sf.SmkPosicao == 0) // SmkPosicao = 0 = Somente Item da Lista (Dente)
                .Join(_context.Smks,
                      sf => sf.SmkCod,
                      s => s.SmkCod,
                      (sf, s) => s)
                .Where(s => s.SextanteSt == sextanteCod)
                .Select(s => new DTOOdontoProcedimento
                {
                    SmkCod = s.SmkCod,
                    SmkExibR3 = s.SmkExibLs,
                    SmkQuadrante = s.QuadranteSq,
                    SmkSextante = s.SextanteSt ?? 0,
                    SmkHemiarco = s.HemiarcoHa,
                    SmkFace = s.FaceSf ?? (sbyte)0,
                    SmkRaizMesial = s.RaizMesial,
                    SmkRaizPalatina = s.RaizPalatinaLingual,
                    SmkRaizDistal = s.RaizDistal,
                    SmkArcadas = s.ArcadaCod ?? 0,
                    SmkDentes = s.QuantDenteDe,
                    SmkFaces = s.QuantArcadaAr,
                    SmkRaizes = s.QuantRaizRa,
                    SmkValido = null
                })
                .ToListAsync();
        }
        /// <summary>
        /// Keeps every favourite that has a tooth or a non-zero arcada, hemiarco or sextante. For
        /// example, a row with DenteSu 0, ArcadaCod null, HemiarcoHa 0 and SextanteSt 3 is kept. A
        /// row with all four at 0 or null is dropped. SmkValido is not set in the projection and is
        /// filled in by the loop below.
        /// </summary>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosOutrosAsync(int psvCod)
        {
            var listaOutros = await _context.SmkPsvFavs
                .AsNoTracking()
                .Where(sf => sf.PsvCod == psvCod && sf.SmkPosicao == 0)
                .Join(_context.Smks,
                      sf => sf.SmkCod,
                      s => s.SmkCod,
                      (sf, s) => s)
                .Where(s =>
                    s.DenteSu != 0 ||
                    (s.ArcadaCod != null && s.ArcadaCod != 0) ||
                    (s.HemiarcoHa != null && s.HemiarcoHa != 0) ||
                    (s.SextanteSt != null && s.SextanteSt != 0)
                )
                .Select(s => new DTOOdontoProcedimento
                {
                    SmkCod = s.SmkCod,
                    SmkExibR3 = s.SmkExibLs,
                    SmkQuadrante = s.QuadranteSq,
                    SmkSextante = s.SextanteSt ?? 0,
                    SmkHemiarco = s.HemiarcoHa,
                    SmkFace = s.FaceSf ?? (sbyte)0,
                    SmkRaizMesial = s.RaizMesial,
                    SmkRaizPalatina = s.RaizPalatinaLingual,
                    SmkRaizDistal = s.RaizDistal,
                    SmkArcadas = s.ArcadaCod ?? 0,
                    SmkDentes = s.QuantDenteDe,
                    SmkFaces = s.QuantArcadaAr,
                    SmkRaizes = s.QuantRaizRa
                })
                .ToListAsync();

            // When the list is empty, nothing is recorded and nothing is saved, and the empty list
            // is returned.
            if (listaOutros.Any())
            {
                // Each item is recorded and then validated in this order, because
                // ValidacaoOdontoMissingTeeth reads only what ChartingOdontoProcedimentoAsync
                // stored for that SmkCod.
                foreach (var smk in listaOutros)
                {
                    // Alimenta a tabela intermediária de charting
                    await ChartingOdontoProcedimentoAsync(smk.SmkCod, smk.SmkFace, smk.SmkArcadas, smk.SmkDentes, smk.SmkFaces, smk.SmkRaizes);
                    // The charting call only writes to the in-memory dictionary. This save commits
                    // whatever else is pending in the shared context, such as favourites staged by
                    // AdicionarSmkPsvFavAsync or RemoverSmkPsvFavAsync, and it runs once per item.
                    await _context.SaveChangesAsync();

                    // --- NOVO FILTRO GLOBAL PARA "OUTROS" ---
                    // true  = Possui missing teeth em OdontoValidacaoOdonto para o paciente (Bloqueado)
                    // false = NÃO possui missing teeth (Liberado)
                    bool bloqueado = await ValidacaoOdontoMissingTeeth(smk.SmkCod);
                    // True marks the item as blocked. For example, a charting of Face 0, Arcadas
                    // 0, Dentes 2, Raizes 0 yields true.
                    smk.SmkValido = bloqueado;
                }
            }

            // Every item in the returned list has SmkValido set to true or false by the loop.
            return listaOutros;
        }

        // Tabela intermediária de charting dos favoritos "Outros": o que cada procedimento (SMK)
        // marca no odontograma — face, arcada, quantidade de dentes, de faces e de raízes.
        private readonly Dictionary<string, (int Face, int? Arcadas, int? Dentes, int? Faces, int? Raizes)> _chartingOdonto = new();

        /// <summary>
        /// Completes synchronously, storing or replacing the tuple for smkCod. The Arcadas value
        /// passed in is the arcada code (ArcadaCod ?? 0), not a count.
        /// </summary>
        private Task ChartingOdontoProcedimentoAsync(string smkCod, int face, int? arcadas, int? dentes, int? faces, int? raizes)
        {
            _chartingOdonto[smkCod] = (face, arcadas, dentes, faces, raizes);
            return Task.CompletedTask;
        }

        /// <summary>
        /// True (bloqueado) quando o charting do procedimento pede dentes (quantidade de dentes)
        /// sem face, arcada nem raiz que os localize: os dentes ficam faltando. Um procedimento sem
        /// charting não é bloqueado.
        /// </summary>
        private Task<bool> ValidacaoOdontoMissingTeeth(string smkCod)
        {
            // Blocked only if there is a recorded entry, its tooth count is above 0, and face,
            // arcada and root count are all 0. Any one of these being non-zero, such as Face 2,
            // unblocks the item. A null count is treated as 0.
            bool faltaDentes = _chartingOdonto.TryGetValue(smkCod, out var c)
                && (c.Dentes ?? 0) > 0
                && c.Face == 0 && (c.Arcadas ?? 0) == 0 && (c.Raizes ?? 0) == 0;
            return Task.FromResult(faltaDentes);
        }
        /// <summary>
        /// Read-only copy of the favourite, matched on professional, procedure code and type. Use
        /// it for existence checks, not for deletion.
        /// </summary>
        public async Task<SmkPsvFav?> BuscarSmkPsvFavAsync(int psvCod, string smkCod, string smkTipo)
        {
            return await _context.SmkPsvFavs
                .AsNoTracking()
                .FirstOrDefaultAsync(s => s.PsvCod == psvCod && s.SmkCod == smkCod && s.SmkTipo == smkTipo);
        }

        /// <summary>
        /// Tracked version of the same lookup. This is the instance to pass to
        /// RemoverSmkPsvFavAsync or to modify before a save.
        /// </summary>
        public async Task<SmkPsvFav?> BuscarSmkPsvFavComTrackingAsync(int psvCod, string smkCod, string smkTipo)
        {
            return await _context.SmkPsvFavs
                .FirstOrDefaultAsync(s => s.PsvCod == psvCod && s.SmkCod == smkCod && s.SmkTipo == smkTipo);
        }

        /// <summary>
        /// Only stages the insert. The row is written by the next SaveChanges on this context, for
        /// example the one inside BuscarProcedimentosFavoritosOutrosAsync.
        /// </summary>
        public async Task<SmkPsvFav> AdicionarSmkPsvFavAsync(SmkPsvFav smkPsvFav)
        {
            await _context.SmkPsvFavs.AddAsync(smkPsvFav);
            return smkPsvFav;
        }

        /// <summary>
        /// Marks the entity Deleted in the context. A detached instance is attached first by
        /// Remove. Nothing is deleted until a SaveChanges runs.
        /// </summary>
        public async Task RemoverSmkPsvFavAsync(SmkPsvFav smkPsvFav)
        {
            _context.SmkPsvFavs.Remove(smkPsvFav);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns the patient's most recent odontogram by OdontoDthr, skipping the given code and
        /// any with status "C". Returns null when none remains. Ties on OdontoDthr have no defined
        /// winner.
        /// </summary>
        public async Task<Odonto?> BuscarUltimoOdontogramaDoPacienteAsync(int pacReg, int odontoCodExcluir)
        {
            return await _context.Odontos
                .AsNoTracking()
                .Where(o => o.OdontoPac == pacReg 
                         && o.OdontoCod != odontoCodExcluir 
                         && o.OdontoStatus != "C") // Que não esteja cancelado
                .OrderByDescending(o => o.OdontoDthr) // O mais recente primeiro
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Keeps one row per DenteCod, the one with the latest DthrReg. For example, tooth rows at
        /// 10:00 and 11:00 give the 11:00 row. The ! is sound because every group has at least one
        /// row. Ties on DthrReg have no defined winner.
        /// </summary>
        public async Task<List<OdontoDente>> BuscarOdontoDentesFiltradosPorOdontogramaAsync(int odontoCod)
        {
            return await _context.OdontoDentes
                .AsNoTracking()
                .Where(x => x.OdontogramaCod == odontoCod)
                .GroupBy(x => x.DenteCod)
                .Select(g => g
                .OrderByDescending(x => x.DthrReg)
                .FirstOrDefault()!)
                .ToListAsync();
        }

        /// <summary>
        /// Loads the whole Faces table into memory as code-to-name pairs. ToDictionaryAsync throws
        /// if two rows share a FaceCod.
        /// </summary>
        public async Task<Dictionary<int, string>> BuscarFacesComoDicionarioAsync()
        {
            return await _context.Faces
                .AsNoTracking()
                .ToDictionaryAsync(f => f.FaceCod, f => f.FaceNome);
        }

        /// <summary>
        /// Finds the latest chart row whose DenteRelativo is the given tooth and pairs it with its
        /// catalogue tooth. Ties on DthrReg are broken by the higher OdontoDenteCod. The method
        /// returns null when no row matches. A match with no catalogue tooth gives the tuple with
        /// dente null.
        /// </summary>
        public async Task<(OdontoDente? odontoDente, Dente? dente)?> BuscarOdontoDentePermanenteRelativoAsync(
            int odontoCod,
            int denteCod)
        {

            // Orders by DthrReg and then DenteCod, both descending, so the first row is the latest
            // registration for that relative tooth.
            var odontoDente = await _context.OdontoDentes.
                AsNoTracking()
                .Where(x => x.OdontogramaCod == odontoCod && x.DenteRelativo == denteCod)
                .OrderByDescending(x => x.DthrReg)
                .ThenByDescending(x => x.DenteCod)
                .FirstOrDefaultAsync();

            // Returning null here, rather than a tuple with both members null, is how callers tell
            // "no chart row" apart from "chart row without catalogue tooth".
            if (odontoDente == null)
                return null;

            // A second round trip looks up the catalogue tooth by the DenteCod of the row just
            // found.
            var dente = await _context.Dentes
                .AsNoTracking()
                .FirstOrDefaultAsync(d => d.DenteCod == odontoDente.DenteCod);

            return (odontoDente, dente);
        }
    }
}
