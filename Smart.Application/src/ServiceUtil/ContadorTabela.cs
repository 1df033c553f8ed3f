/*
 * Hands out table counters by delegating to the counter repository, with both convenience methods
 * funnelling into ObterContadorTabela. That method forwards type, series and connection details
 * unchanged. ObterContador passes empty strings for the connection string, database type and
 * Oracle version, while ObterContadorSemUnidade passes values from the caller, so any meaning of
 * an empty connection is left to the repository. The unit of work is kept in a protected field for
 * derived classes and is not used here.
 */
using Smart.Application.Interfaces.Repositories;
using System.Threading.Tasks;

namespace Smart.Application.ServiceUtil
{
    public class ContadorTabela
    {
        protected readonly IContadorTabelaRepository _contadorTabelaRepository;
        protected readonly IUnitOfWork _unitOfWork;
        public ContadorTabela(IContadorTabelaRepository contadorTabelaRepository, IUnitOfWork unitOfWork)
        {
            _contadorTabelaRepository = contadorTabelaRepository;
            _unitOfWork = unitOfWork;
        }

        public async Task<int> ObterContador(string tipoContador, int serie = 0)
        {
            return await ObterContadorTabela(tipoContador, serie, "", "", "");
        }

        /// <summary>
        /// Obtém contador específico para uma connectionString
        /// </summary>
        public async Task<int> ObterContadorSemUnidade(string tipoContador, int serie, string connectionString, string tipoBanco, string versaoOracle)
        {
            return await ObterContadorTabela(tipoContador, serie, connectionString, tipoBanco, versaoOracle);
        }

        public async Task<int> ObterContadorTabela(string tipo, int serie = 0, string? connectionString = null, string? tipoBanco = null, string? versaoOracle = null)
        {
            return await _contadorTabelaRepository.ObterContadorTabela(tipo, serie, connectionString, tipoBanco, versaoOracle);
        }
    }
}
