/*
 * Reads and writes patient alert records (allergies and intolerances) through the EF Core context.
 * A patient's APP rows are filtered, joined to their alert type in TAP, and projected to detail
 * DTOs, with substance and CID names looked up per row. Alert types and substances are also listed
 * for selection, and single APP or TAP rows can be fetched by key. Writes are only staged on the
 * shared context, since nothing here calls SaveChanges, so the caller must save.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Alerta;
using Smart.Application.DTO.Clinico;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Domain.Enums.Clinico;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories.Clinico
{
    public class AlertaRepository : IAlertaRepository
    {
        private readonly SmartDbContext _context;

        public AlertaRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Only stages the entity in the context; it reaches the database when the caller saves the
        /// context.
        /// </summary>
        public async Task AdicionarAsync(App entity)
            => await _context.Apps.AddAsync(entity);

        /// <summary>
        /// Tracked query, so changes made to the returned entity are written when the context is
        /// saved; returns null when no row has the id.
        /// </summary>
        public async Task<App?> ObterPorIdAsync(int appId)
            => await _context.Apps.FirstOrDefaultAsync(a => a.AppId == appId);

        /// Lista todos os alertas registrados para o paciente na tabela APP,
        /// com suporte adicional a alertas “lv2” (HSP_NUM = 0, tapcod 8000|5000),
        /// que são vinculados ao registro do PAC via APP_CHV = pacreg.
        public async Task<List<DTOAlergiaDetalhe>> ListarPorPacienteAsync(
            int pacReg, int? hspNum, bool incluirInativos)
        {
            // Hospital number and type codes that mark a level-two alert, one stored against the
            // patient rather than against a stay.
            const int lv2 = 0;
            const string tapcod_lv2 = "8000";
            const string tapcod_lv2p = "5000";

            // There are two branches. With hspNum 7 and pacReg 123, rows of stay 7 whose integer
            // key is 123 or null match the first branch. Rows whose text key is "123", whose
            // hospital number is null or 0, and whose type is 8000 or 5000 match the second. When
            // hspNum is null, only the second branch can match.
            IQueryable<App> apps = _context.Apps
                .AsNoTracking()
                .Where(a => a.AppTipoReg == "TAP"
                         && (a.AppTipo == "A" || a.AppTipo == "I")
                         && (
                             (hspNum != null && (a.AppChvInt == pacReg || a.AppChvInt == null)
                                             && a.AppHspNum == hspNum)
                             ||
                             (a.AppChv == pacReg.ToString()
                                 && (a.AppHspNum == null || a.AppHspNum == lv2)
                                 && (a.AppTapCod == tapcod_lv2 || a.AppTapCod == tapcod_lv2p))
                         ));

            if (!incluirInativos)
                apps = apps.Where(a => a.AppInativo != "S");

            // The inner join drops APP rows whose type code has no TAP row. NivelApp is lv1 only
            // for rows of the requested stay and lv2 otherwise. Substance and CID names come from
            // per-row subqueries and are null when nothing matches.
            var resultado = await (
                from a in apps
                join ta in _context.Taps on a.AppTapCod equals ta.TapCod
                select new DTOAlergiaDetalhe
                {
                    CodigoTipo = a.AppTapCod ?? "",
                    TipoDescricao = ta.TapDescr ?? "",
                    Tipo = (ta.TapTipo == "I" ? Tipo.Intolerancia : Tipo.Alergia).ToString(),
                    Detalhe = a.AppDesc,
                    NivelApp = hspNum != null && a.AppHspNum == hspNum ? "lv1" : "lv2",
                    CodigoSubstancia = a.AppPatCod,
                    SubstanciaDescricao = _context.Pats.Where(p => p.PatCod == a.AppPatCod).Select(p => p.PatNome).FirstOrDefault(),
                    CodigoCid = a.CidCod,
                    CidDescricao = _context.Cids.Where(c => c.CidCod == a.CidCod.ToString()).Select(c => c.CidNome).FirstOrDefault(),
                    Inativo = a.AppInativo == "S",
                    UsuarioRegistro = a.AppRegUsrLogin ?? "",
                    DataRegistro = a.AppRegDthr,
                    HsdNum = a.AppHspNum,
                    MedCod = a.MedCod
                }
            ).ToListAsync();

            return resultado;
        }


        /// <summary>
        /// Lists types that are not logically deleted and are of kind A or I, ordered by TapOrdem
        /// for selection lists; read with tracking.
        /// </summary>
        public async Task<List<DTOTipoAlerta>> ListarTiposAlertaAsync()
            => await _context.Taps
                .Where(t => t.TapDelLogica == "N" && (t.TapTipo == "A" || t.TapTipo == "I"))
                .OrderBy(t => t.TapOrdem)
                .Select(t => new DTOTipoAlerta
                {
                    Cod = t.TapCod,
                    Descricao = t.TapDescr,
                    Tipo = t.TapTipo,
                    TemPat = t.TapTemPat
                })
                .ToListAsync();

        public async Task<List<DTOSubstancia>> ListarSubstanciasAsync(string? filtro)
        {
            var query = _context.Pats
                .AsNoTracking()
                .Where(p => p.PatDelLogica == "N");

            // A null or blank filter skips matching and returns names in alphabetical order.
            if (!string.IsNullOrWhiteSpace(filtro))
            {
                var termo = filtro.Trim();
                // Names that start with the term sort ahead of names that only contain it. For
                // "dip", "Dipirona" comes before a name with "dip" in the middle, and each group
                // is alphabetical.
                query = query
                    .Where(p => p.PatNome.Contains(termo))
                    .OrderByDescending(p => p.PatNome.StartsWith(termo))
                    .ThenBy(p => p.PatNome);
            }
            else
            {
                query = query.OrderBy(p => p.PatNome);
            }

            // Caps the result at 50 rows, applied after the ordering above.
            return await query
                .Take(50)
                .Select(p => new DTOSubstancia { Cod = p.PatCod, Nome = p.PatNome })
                .ToListAsync();
        }

        /// <summary>
        /// Read-only fetch of an alert type by code; returns null when the code is absent.
        /// </summary>
        public async Task<Tap?> ObterTipoAlertaAsync(string tapCod)
            => await _context.Taps
                .AsNoTracking()
                .FirstOrDefaultAsync(t => t.TapCod == tapCod);


    }
}
