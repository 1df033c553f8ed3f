/*
 * Declares async reads, counts, adds and removals over GrSes, GrWeb, GrApl and Cfg rows, keyed by
 * server name, login, app name and computer or equipment names. Several GrSes and GrApl lookups
 * take a tracking flag that defaults to false, so callers get the untracked form unless they pass
 * true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Domain;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IGrSesRepository
    {
        Task<int?> BuscarSessionIdAlnoraAsync(string serverName, string login, string appName);
        Task<int> ContarSessoesAlnoraAsync(string serverName, string login, string appName);
        Task<int?> BuscarSessionIdPorServidorAsync(string serverName, string login, string appName);
        Task<int?> BuscarSessionIdGlobalAsync(string login, string appName);
        /// <summary>
        /// The list results are declared nullable, so callers must handle null as well as an empty
        /// list.
        /// </summary>
        Task<List<GrWeb>?> BuscarGrWebsExpiradosAsync(DateTime dt);
        Task<List<GrWeb>?> BuscarGrWebsPorServidorEPidAsync(string serverName, int? w3wpPid);
        Task RemoverGrWebsAsync(List<GrWeb> grWebs);
        Task<int> ContarGrWebsAsync();
        Task<Cfg?> BuscarCfgPrimeiraAsync();
        Task<int> ContarDistinctEqpNomeAsync(string computerName, string appName);
        Task<int> ContarEqpsAtivasAsync(string computerName, DateTime dtHoje, DateTime dtHojeF, string appName);
        Task<List<GrSes>?> BuscarGrSessExpiradasAsync(string appName, DateTime dtExpiracao, string RunExp);
        Task<GrSes?> BuscarGrSesPorIdAsync(int grSesId, bool tracking = false);
        Task<GrSes?> BuscarGrSesPorIdEStatusAsync(int grSesId, string status, bool tracking = false);
        Task AdicionarGrSesAsync(GrSes grSes);
        Task<int> ContarGrSessPorEqpNomeECodAsync(string eqpNome, string aplCod, string status);
        Task<GrApl?> BuscarGrAplPorCodEEqpNomeAsync(string aplCod, string eqpNome, bool tracking = false);
        /// <summary>
        /// excluirGrSesId is optional and defaults to null. A value names one GrSes id to leave out
        /// of the count.
        /// </summary>
        Task<int> ContarGrSessPorEqpNomeEStatusAsync(string eqpNome, string status, int? excluirGrSesId = null);
        /// <summary>
        /// Returns a nullable named tuple of the login and two int license fields.
        /// </summary>
        Task<(string SonLogin, int CpssonLicFlutuante, int CpssonLicHospitais)?> BuscarValidaLicencaUnidadeAsync(string login, int sessionid);
        Task<string?> BuscarSessionBdIdAsync();
    }
}
