/*
 * Reads and stages writes of patient, contract, price-table (Pre) and table (Tab) data through one
 * shared EF Core context. Most reads use AsNoTracking, so changes to what they return are not
 * saved; ObterPrePorChaveParaAlteracaoAsync and ObterTabPorCodigoAsync return tracked entities
 * instead. InserirPreAsync, InserirTabAsync and AtualizarTabAsync only mark entities on the
 * context, and no method here calls SaveChanges, so the caller must save. ListarTabAsync and
 * ContarTabAsync share BuildQuery, so a count matches the rows that listing pages through.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class TabelaDePrecoRepository : ITabelaDePrecoRepository
    {
        /// <summary>
        /// Shared by every method; inserts and updates staged on it reach the database only when
        /// the context's owner saves it.
        /// </summary>
        private readonly SmartDbContext _context;

        public TabelaDePrecoRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns the first patient with this registry number, or null when there is none; the
        /// entity is untracked.
        /// </summary>
        public async Task<Pac> BuscarPacientePorRegistroAsync(int pacReg)
        {
            return await _context.Pacs
                .AsNoTracking() // Buscando sem tracking como boa prática para apenas leitura
                .Where(x => x.PacReg == pacReg)
                .FirstOrDefaultAsync();
        }

        public async Task<ClsPac> BuscarClassificacaoPacienteAsync(int pacReg)
        {
            return await _context.ClsPacs
                .AsNoTracking()
                .Where(x => x.ClsPPacReg == pacReg)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Only links whose PacEIndDelLogica is exactly "S" are returned; an empty list means no
        /// match, never null.
        /// </summary>
        public async Task<List<PacEmp>> BuscarPacienteEmpresasAsync(int pacReg)
        {
            return await _context.PacEmps
                .AsNoTracking()
                .Where(x => x.PacEPacReg == pacReg && x.PacEIndDelLogica == "S")
                .ToListAsync();
        }

        public async Task<List<CtrSs>> BuscarContratosPorEmpresaAsync(int empCod)
        {
            // Regra para pBuscarContrato:
            // Busca na tabela CtrSs onde CtrSEmpCod == empCod
            return await _context.CtrSss
                .AsNoTracking()
                .Where(x => x.CtrSEmpCod == empCod)
                .ToListAsync();
        }

        /// <summary>
        /// A row counts when its CtrSsStrCod equals strCod, strStrCod or the literal "999", so a
        /// company holding a "999" row passes for any sector codes given. All matching rows are
        /// loaded and then counted.
        /// </summary>
        public async Task<bool> ValidarAbrangenciaAsync(int empCod, string strCod, string strStrCod)
        {
            // Verifica se a empresa possui o setor (abrangência) atrelado a ela.
            var abrangencias = await _context.CtrSsStrs
                .AsNoTracking()
                .Where(x => (x.CtrSsStrCod == strCod || x.CtrSsStrCod == strStrCod || x.CtrSsStrCod == "999") && x.CtrSsEmpCod == empCod)
                .ToListAsync();

            // Retorna true se houver pelo menos uma relação válida
            return abrangencias.Count > 0;
        }

        /// <summary>
        /// Two-step fallback: cnvTab is tried first, and cnvBase is tried only if that found
        /// nothing. Null or empty codes skip their step, so with cnvTab "" and cnvBase "B" only
        /// table "B" is searched; null comes back when both miss.
        /// </summary>
        public async Task<Pre> ObterTabelaPrecoSmkAsync(string smkTipo, string smkCod, string cnvTab, string cnvBase)
        {
            Pre preSmk = null;

            // Tenta buscar pela tabela nominal do convênio
            if (!string.IsNullOrEmpty(cnvTab))
            {
                preSmk = await _context.Pres
                    .AsNoTracking()
                    .Where(x => x.PreTabCod == cnvTab && x.PreSmkCod == smkCod && x.PreSmkTipo == smkTipo)
                    .FirstOrDefaultAsync();
            }

            // Se não achou, tenta buscar pela tabela base nominal do convênio
            if (preSmk == null && !string.IsNullOrEmpty(cnvBase))
            {
                preSmk = await _context.Pres
                    .AsNoTracking()
                    .Where(x => x.PreTabCod == cnvBase && x.PreSmkCod == smkCod && x.PreSmkTipo == smkTipo)
                    .FirstOrDefaultAsync();
            }

            return preSmk;
        }

        /// <summary>
        /// With no ordering, which agreement comes back when a company has several is not fixed by
        /// the query.
        /// </summary>
        public async Task<Cnv> ObterConvenioPorEmpresaAsync(int empCod)
        {
            return await _context.Cnvs
                .AsNoTracking()
                .Where(x => x.CnvEmpCod == empCod)
                .FirstOrDefaultAsync();
        }

        public async Task<Smk> ObterSmkPorCodigoAsync(string smkTipo, string smkCod)
        {
            // Busca as informações do item pelo seu Tipo e Código
            return await _context.Smks
                .AsNoTracking()
                .Where(x => x.SmkCod == smkCod && x.SmkTipo == smkTipo)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Only rows whose start is on or before dataAtual and whose due date is on or after it are
        /// returned, ordered by CtrSaOrdem so callers see them in that order. The company filter
        /// uses equality.
        /// </summary>
        public async Task<List<CtrSsApt>> ObterContratosAptPorEmpresaAsync(int empCod, DateTime dataAtual)
        {
            // Busca os contratos de aditivo pela data de início, término e empresa
            return await _context.CtrSsApts
                .AsNoTracking()
                .Where(x => x.CtrSaEmpCod == empCod && x.CtrSaDthrIni <= dataAtual && x.CtrSaDthrVcto >= dataAtual)
                .OrderBy(c => c.CtrSaOrdem)
                .ToListAsync();
        }

        /// <summary>
        /// Unlike ObterTabelaPrecoSmkAsync, this has no base-table fallback and returns every
        /// matching row; a null or empty tabCod returns an empty list without querying.
        /// </summary>
        public async Task<List<Pre>> ObterPrecosPorTabelaSmkAsync(string tabCod, string smkTipo, string smkCod)
        {
            if (string.IsNullOrEmpty(tabCod))
            {
                return new List<Pre>(); // Retorna vazio se a tabela informada estiver nula ou vazia
            }

            return await _context.Pres
                .AsNoTracking()
                .Where(x => x.PreTabCod == tabCod && x.PreSmkCod == smkCod && x.PreSmkTipo == smkTipo)
                .ToListAsync();
        }

        /// <summary>
        /// A null, empty or whitespace key part returns null without touching the database; the
        /// result is untracked.
        /// </summary>
        public async Task<Pre?> ObterPrePorChaveAsync(
            string preTabCod,
            string preSmkTipo,
            string preSmkCod)
        {
            if (string.IsNullOrWhiteSpace(preTabCod) ||
                string.IsNullOrWhiteSpace(preSmkTipo) ||
                string.IsNullOrWhiteSpace(preSmkCod))
            {
                return null;
            }

            return await _context.Pres
                .AsNoTracking()
                .FirstOrDefaultAsync(x =>
                    x.PreTabCod == preTabCod &&
                    x.PreSmkTipo == preSmkTipo &&
                    x.PreSmkCod == preSmkCod);
        }

        /// <summary>
        /// Same key checks as ObterPrePorChaveAsync, but the entity stays tracked, so edits to it
        /// are written on the context's next save.
        /// </summary>
        public async Task<Pre?> ObterPrePorChaveParaAlteracaoAsync(
            string preTabCod,
            string preSmkTipo,
            string preSmkCod)
        {
            if (string.IsNullOrWhiteSpace(preTabCod) ||
                string.IsNullOrWhiteSpace(preSmkTipo) ||
                string.IsNullOrWhiteSpace(preSmkCod))
            {
                return null;
            }

            return await _context.Pres
                .FirstOrDefaultAsync(x =>
                    x.PreTabCod == preTabCod &&
                    x.PreSmkTipo == preSmkTipo &&
                    x.PreSmkCod == preSmkCod);
        }

        /// <summary>
        /// AddAsync only marks the entity as Added; the row is written when the context is saved. A
        /// null argument throws before the context is touched.
        /// </summary>
        public async Task InserirPreAsync(Pre pre)
        {
            if (pre is null)
                throw new ArgumentNullException(nameof(pre));

            await _context.Pres.AddAsync(pre);
        }

        /// <summary>
        /// Same lookup and blank-key rule as ObterPrePorChaveAsync.
        /// </summary>
        public async Task<Pre?> ObterItemPrePorChaveAsync(string preTabCod, string preSmkTipo, string preSmkCod)
        {
            if (string.IsNullOrWhiteSpace(preTabCod) || string.IsNullOrWhiteSpace(preSmkTipo) || string.IsNullOrWhiteSpace(preSmkCod))
            {
                return null;
            }

            return await _context.Pres.AsNoTracking()
                .FirstOrDefaultAsync(x => x.PreTabCod == preTabCod && x.PreSmkTipo == preSmkTipo && x.PreSmkCod == preSmkCod);
        }

        /// <summary>
        /// orderBy is matched case-insensitively; null or an unknown value falls back to the "Smk"
        /// ordering. The ordering is applied before Skip/Take so each page cuts the same sorted
        /// sequence.
        /// </summary>
        public async Task<List<Pre>> ListarItensPrePorTabAsync(string preTabCod, int page = 1, int pageSize = 50, string orderBy = "Smk")
        {
            if (string.IsNullOrWhiteSpace(preTabCod))
                return new List<Pre>();

            // filtro por tabela
            var query = _context.Pres.AsNoTracking()
                .Where(x => x.PreTabCod == preTabCod);

            // ordenação simples
            // opções: "Smk", "Umo"
            query = orderBy?.ToLowerInvariant() switch
            {
                "smk" => query.OrderBy(x => x.PreSmkTipo).ThenBy(x => x.PreSmkCod),
                "umo" => query.OrderBy(x => x.PreUmoSigla).ThenBy(x => x.PreSmkTipo).ThenBy(x => x.PreSmkCod),
                _ => query.OrderBy(x => x.PreSmkTipo).ThenBy(x => x.PreSmkCod)
            };

            // paginação (protege contra valores inválidos)
            page = page <= 0 ? 1 : page;
            // Example: page 0 and pageSize 1000 become page 1 and 500, giving Skip 0 and Take 500;
            // page 3 with pageSize 50 skips 100 rows.
            pageSize = pageSize <= 0 ? 50 : Math.Min(pageSize, 500); // limite máximo seguro

            return await query
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .ToListAsync();
        }

        /// <summary>
        /// Uses the same table filter as ListarItensPrePorTabAsync, so the total pages are this
        /// count divided by pageSize, rounded up.
        /// </summary>
        public async Task<int> ContarItensPrePorTabAsync(string preTabCod)
        {
            if (string.IsNullOrWhiteSpace(preTabCod))
                return 0;

            return await _context.Pres.Where(x => x.PreTabCod == preTabCod).CountAsync();
        }

        /// <summary>
        /// Rows are ordered by name and then code before paging; unlike ListarItensPrePorTabAsync,
        /// pageSize has no upper limit.
        /// </summary>
        public async Task<List<Tab>> ListarTabAsync(string? tabCod = null, string? tabNome = null, string? tabStatus = null, int page = 1, int pageSize = 20)
        {
            var query = BuildQuery(tabCod, tabNome, tabStatus)
                        .OrderBy(t => t.TabNome)
                        .ThenBy(t => t.TabCod);

            // Example: page -2 and pageSize 0 become page 1 and 20, so the first 20 rows come
            // back.
            page = page <= 0 ? 1 : page;
            pageSize = pageSize <= 0 ? 20 : pageSize;

            return await query
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .AsNoTracking()
                .ToListAsync();
        }

        /// <summary>
        /// Counts with the same filters as ListarTabAsync but without ordering or paging.
        /// </summary>
        public async Task<int> ContarTabAsync(string? tabCod = null, string? tabNome = null, string? tabStatus = null)
        {
            return await BuildQuery(tabCod, tabNome, tabStatus).CountAsync();
        }

        /// <summary>
        /// Each filter is added only when its argument is non-blank, and all of them are combined
        /// with AND. Code and status must match exactly; the name is trimmed and matched anywhere
        /// with LIKE, so " abc " becomes "%abc%". Characters such as % or _ inside tabNome act as
        /// LIKE wildcards.
        /// </summary>
        private IQueryable<Tab> BuildQuery(string? tabCod, string? tabNome, string? tabStatus)
        {
            IQueryable<Tab> query = _context.Tabs.AsQueryable();

            if (!string.IsNullOrWhiteSpace(tabCod))
                query = query.Where(t => t.TabCod == tabCod);

            if (!string.IsNullOrWhiteSpace(tabNome))
            {
                var like = $"%{tabNome.Trim()}%";
                query = query.Where(t => EF.Functions.Like(t.TabNome, like));
            }

            if (!string.IsNullOrWhiteSpace(tabStatus))
                query = query.Where(t => t.TabDelLogica == tabStatus);

            return query;
        }

        /// <summary>
        /// Returns a tracked entity (or null), so edits to it are written on the next save.
        /// </summary>
        public async Task<Tab?> ObterTabPorCodigoAsync(string tabCod)
        {

            return await _context.Tabs
                .FirstOrDefaultAsync(t => t.TabCod == tabCod);
        }

        /// <summary>
        /// Runs an existence query without loading the row.
        /// </summary>
        public async Task<bool> ExisteTabAsync(string tabCod)
        {
            return await _context.Tabs.AnyAsync(t => t.TabCod == tabCod);
        }

        public async Task InserirTabAsync(Tab tab)
        {
            await _context.Tabs.AddAsync(tab);
        }

        /// <summary>
        /// Update attaches the entity if needed and marks it Modified, so all its properties are
        /// written on the next save; no database work happens here, hence the completed task.
        /// </summary>
        public Task AtualizarTabAsync(Tab tab)
        {
            _context.Tabs.Update(tab);
            return Task.CompletedTask;
        }
        
    }
}
