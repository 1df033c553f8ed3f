/*
 * Reads and stages session-related rows (GrSess, GrWebs, GrApls, Cfgs and the cpsson table)
 * through the EF Core context, and runs one raw query through Dapper on that context's connection.
 * Most lookups use AsNoTracking, and a few take a tracking flag so the caller can change the
 * returned entity. The add and remove methods only stage changes in the context, and no method
 * here saves them. The database-session id lookup branches on the database type held by
 * InfoBancoService.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class GrSesRepository : IGrSesRepository
    {
        private readonly SmartDbContext _context;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;
        private readonly InfoBancoService _infoBancoService;

        public GrSesRepository(SmartDbContext context, IUnitOfWork unitOfWork, IRequestContext requestContext, InfoBancoService infoBancoService)
        {
            _context = context;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _infoBancoService = infoBancoService;
        }

        // SmartLibrary Alnora - License.cs -----------------------------------------------------
        public async Task<int?> BuscarSessionIdAlnoraAsync(string serverName, string login, string appName)
        {
            // Gets the lowest id among active ("A") sessions that match this server, login and
            // application.
            return await _context.GrSess
                .AsNoTracking()
                .Where(a => a.GrSesServerName == serverName && a.GrUsrLogin == login && a.GrSesAplCod == appName && a.GrSesStatus == "A")
                .MinAsync(a => a.GrSesId);
        }

        /// <summary>
        /// Uses the same filter as the lookup above, so a result above 1 means several active
        /// sessions share one server, login and application.
        /// </summary>
        public async Task<int> ContarSessoesAlnoraAsync(string serverName, string login, string appName)
        {
            return await _context.GrSess
                .AsNoTracking()
                .CountAsync(b => b.GrSesServerName == serverName && b.GrUsrLogin == login && b.GrSesAplCod == appName && b.GrSesStatus == "A");
        }

        // SmartLibrary Alnora ------------------------------------------------------------------
        public async Task<int?> BuscarSessionIdPorServidorAsync(string serverName, string login, string appName)
        {
            // Casting to int? makes Min return null instead of throwing when no active session
            // matches.
            return await _context.GrSess
                .AsNoTracking()
                .Where(a => a.GrSesServerName == serverName && a.GrUsrLogin == login && a.GrSesAplCod == appName && a.GrSesStatus == "A")
                .MinAsync(a => (int?)a.GrSesId);
        }

        /// <summary>
        /// Same as the per-server lookup but across all servers, so the lowest active id for the
        /// login and application wins.
        /// </summary>
        public async Task<int?> BuscarSessionIdGlobalAsync(string login, string appName)
        {
            return await _context.GrSess
                .AsNoTracking()
                .Where(a => a.GrUsrLogin == login && a.GrSesAplCod == appName && a.GrSesStatus == "A")
                .MinAsync(a => (int?)a.GrSesId);
        }

        // SmartLibrary Expiração de Web Sessões ---------------------------------------------------
        public async Task<List<GrWeb>> BuscarGrWebsExpiradosAsync(DateTime dt)
        {
            // The rows stay tracked so they can be passed straight to RemoverGrWebsAsync. The
            // comparison is strict, so a row whose last action equals dt is kept.
            return await _context.GrWebs.Where(w => w.GrWebDthrLastAction < dt).ToListAsync();
        }

        public async Task<List<GrWeb>> BuscarGrWebsPorServidorEPidAsync(string serverName, int? w3wpPid)
        {
            // Matches rows on this server that belong to any other worker process, plus rows with
            // no recorded pid. With w3wpPid 1234, rows with pid 5678 or null are returned and rows
            // with 1234 are not.
            return await _context.GrWebs
                .Where(w => w.GrWebServerName.Equals(serverName) 
                && (w.GrWebW3wpPid != w3wpPid || w.GrWebW3wpPid == null)).ToListAsync();
        }

        public async Task RemoverGrWebsAsync(List<GrWeb> grWebs)
        {
            // RemoveRange only marks the entities Deleted, and the rows are deleted when the
            // context is next saved.
            _context.GrWebs.RemoveRange(grWebs);
            // The removal is synchronous, so the method returns an already completed task.
            await Task.CompletedTask; // Nenhuma task específica a aguardar, apenas siga em frente
        }

        // Preenche Tabela Cfg ---------------------------------------------------------------------
        public async Task<int> ContarGrWebsAsync()
        {
            // Counts every GrWeb row with no filter.
            return await _context.GrWebs.CountAsync();
        }

        public async Task<Cfg?> BuscarCfgPrimeiraAsync()
        {
            // There is no ordering, so with several rows the database decides which one comes
            // back. Returns null when the table is empty.
            return await _context.Cfgs.FirstOrDefaultAsync();
        }

        // SmartLibrary Expiração Sessão -----------------------------------------------------------
        public async Task<int> ContarDistinctEqpNomeAsync(string computerName, string appName)
        {
            // Counts machines, not sessions: a machine with three active, pulsing sessions counts
            // once. The stored code is lowercased before the comparison, so appName must arrive in
            // lowercase for its sessions to be left out.
            return await _context.GrSess
                .AsNoTracking()
                .Where(s => s.GrSesEqpNome != computerName
                    && s.GrSesStatus == "A"
                    && s.GrSesDthrPulso != null
                    && s.GrUsrLogin != "ALNORA"
                    && s.GrSesAplCod.ToLower() != appName)
                .Select(s => s.GrSesEqpNome)
                .Distinct()
                .CountAsync();
        }

        public async Task<int> ContarEqpsAtivasAsync(string computerName, DateTime dtHoje, DateTime dtHojeF, string appName)
        {
            // A session counts when its check-in is on or after dtHoje and its check-in hour is at
            // or before dtHojeF. This computer and the ALNORA login are left out, and each machine
            // is counted once.
            return await _context.GrSess
                .AsNoTracking()
                .Where(a => a.GrSesEqpNome != computerName
                    && a.GrSesStatus == "A"
                    && a.GrSesCheckIn >= dtHoje
                    && a.GrSesCheckInHour <= dtHojeF
                    && a.GrSesDthrPulso != null
                    && a.GrUsrLogin != "ALNORA")
                .Select(a => a.GrSesEqpNome)
                .Distinct()
                .CountAsync();
        }

        public async Task<List<GrSes>> BuscarGrSessExpiradasAsync(string appName, DateTime dtExpiracao, string RunExp)
        {
            // RunExp "S" leaves out sessions whose code lowercases to "gefin", and "N" keeps them
            // all. Any other value matches nothing. With RunExp "S" and appName "GEFIN", nothing
            // is returned.
            return await _context.GrSess
                .Where(x => x.GrSesStatus.Equals("A") && x.GrSesDthrPulso < dtExpiracao
                    && (("S" == RunExp && x.GrSesAplCod.ToLower() != "gefin") || "N" == RunExp)
                    && x.GrSesAplCod.Equals(appName))
                .AsNoTracking()
                .ToListAsync();
        }

        // Log da Sessão ---------------------------------------------------------------------------
        public async Task<GrSes?> BuscarGrSesPorIdAsync(int grSesId, bool tracking = false)
        {
            // Pass tracking true when the caller will change the entity and save it through the
            // same context.
            var query = _context.GrSess.Where(x => x.GrSesId == grSesId);

            if (!tracking)
                query = query.AsNoTracking();

            return await query.FirstOrDefaultAsync();
        }
         
        public async Task AdicionarGrSesAsync(GrSes grSes)
        {
            // Only stages the insert, and the row is written when the context is saved.
            await _context.GrSess.AddAsync(grSes);
        }

        public async Task<int> ContarGrSessPorEqpNomeECodAsync(string eqpNome, string aplCod, string status)
        {
            // The caller supplies the status, for example "A", so this counts sessions in any
            // state for one machine and application.
            return await _context.GrSess
                .CountAsync(b => b.GrSesEqpNome == eqpNome && b.GrSesAplCod == aplCod && b.GrSesStatus == status);
        }

        public async Task<GrApl?> BuscarGrAplPorCodEEqpNomeAsync(string aplCod, string eqpNome, bool tracking = false)
        {
            // Application rows are keyed here by code and machine name together.
            var query = _context.GrApls.Where(x => x.GrAplCod == aplCod && x.GrAplEqpNome.Equals(eqpNome));

            if (!tracking)
                query = query.AsNoTracking();

            return await query.FirstOrDefaultAsync();
        }

        public async Task<int> ContarGrSessPorEqpNomeEStatusAsync(string eqpNome, string status, int? excluirGrSesId = null)
        {
            // excluirGrSesId lets a session count its peers without itself. If sessions 10 and 11
            // are active on a machine, excluding 10 gives 1.
            var query = _context.GrSess.Where(b => b.GrSesEqpNome.Equals(eqpNome) && b.GrSesStatus.Equals(status));

            if (excluirGrSesId.HasValue)
                query = query.Where(b => b.GrSesId != excluirGrSesId.Value);

            return await query.CountAsync();
        }

        public async Task<GrSes?> BuscarGrSesPorIdEStatusAsync(int grSesId, string status, bool tracking = false)
        {
            // Returns null both when the id is missing and when the row exists with a different
            // status.
            var query = _context.GrSess.Where(x => x.GrSesId == grSesId && x.GrSesStatus.Equals(status));
            if (!tracking)
                query = query.AsNoTracking();

            return await query.FirstOrDefaultAsync();
        }

        public async Task<(string SonLogin, int CpssonLicFlutuante, int CpssonLicHospitais)?> BuscarValidaLicencaUnidadeAsync(string login, int sessionid)
        {
            // The interpolated SqlQuery sends login and sessionid as database parameters, not as
            // SQL text. The column aliases must match the result type's mapping.
            var query = _context.Database.SqlQuery<BuscarValidaLicencaUnidadeResult>(
                $@"SELECT convert(int, str(cpsson_lic_hospitais)) cpsson_lic_hospitais,
						  convert(int, str(cpsson_lic_flutuante)) cpsson_lic_flutuante,
						  RTRIM(cpsson_login) son_login
					 FROM cpsson
					WHERE cpsson_login = {login} AND cpsson_id = {sessionid}");

            var result = await query.FirstOrDefaultAsync();
            // No cpsson row for this login and id gives null, not a default tuple.
            if (result == null) return null;
            // The tuple order is login, floating licences, hospital licences, which differs from
            // the column order in the SELECT.
            return (result.SonLogin, Convert.ToInt32(result.CpssonLicFlutuante), Convert.ToInt32(result.CpssonLicHospitais));
        }

        /// <summary>
        /// Obtém o ID da sessão do banco de dados.
        /// </summary>
        /// <returns>A ID da sessão como uma string.</returns>
        public async Task<string> BuscarSessionBdIdAsync()
        {
            var query = string.Empty;
            var parametros = new DynamicParameters();
            var resultado = string.Empty;

            // SQLite runs inside this process and has no session id of its own: the process is its
            // session.
            if (_infoBancoService._tipoBanco.Equals("SQLITE"))
                return Environment.ProcessId.ToString();

            // On Oracle, the SID of the current session is read from V$SESSION. Otherwise @@spid
            // gives the server process id of this connection.
            if (_infoBancoService._tipoBanco.Equals("ORACLE"))
            {
                query = "SELECT sid FROM V$SESSION WHERE audsid = SYS_CONTEXT('userenv', 'sessionid')";
            }
            else
            {
                // Selecting from cfg returns one row per cfg row, and only the first is read. An
                // empty cfg table yields no row and an empty result.
                query = "SELECT @@spid as spid FROM cfg";
            }

            // The query runs on the connection EF itself uses, so the id belongs to the session
            // the context's own commands run under.
            var connection = _context.Database.GetDbConnection();

            if (connection.State == System.Data.ConnectionState.Closed)
                await connection.OpenAsync();

            var cfgRow = await connection.QueryFirstOrDefaultAsync(query, parametros);

            if (cfgRow != null)
            {
                if (_infoBancoService._tipoBanco.Equals("ORACLE"))
                {
                    // The dynamic member name comes from the column name, so it must stay sid here
                    // and spid in the other branch.
                    resultado = ((dynamic)cfgRow).sid.ToString();
                }
                else
                {
                    resultado = ((dynamic)cfgRow).spid.ToString();
                }
            }

            // Empty string when no row came back.
            return resultado;
        }
    }
}
