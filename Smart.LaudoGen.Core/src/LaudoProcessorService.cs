/*
 * Entry point for report generation. It checks the report type and the context, asks the strategy
 * factory for the strategy registered under that type, and awaits its processing. Every failure
 * inside the method, including an unknown type, comes back as an error result instead of an
 * exception.
 */
using System;
using System.Threading.Tasks;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;

namespace Smart.LaudoGen.Core
{
    /// <summary>
    /// Serviço principal que orquestra o processamento de laudos
    /// </summary>
    public class LaudoProcessorService : ILaudoProcessorService
    {
        private readonly ILaudoStrategyFactory _strategyFactory;

        public LaudoProcessorService(ILaudoStrategyFactory strategyFactory)
        {
            _strategyFactory = strategyFactory ?? throw new ArgumentNullException(nameof(strategyFactory));
        }

        /// <summary>
        /// A blank or whitespace tipoLaudo, e.g. " ", is rejected here and never reaches the
        /// factory, whose dictionary lookup would throw on a null key.
        /// </summary>
        public async Task<LaudoProcessadoResult> ProcessarLaudo(string tipoLaudo, LaudoContexto contexto)
        {
            try
            {
                // Validações básicas
                if (string.IsNullOrWhiteSpace(tipoLaudo))
                {
                    return LaudoProcessadoResult.CriarErro("Tipo de laudo não pode ser vazio.");
                }

                if (contexto == null)
                {
                    return LaudoProcessadoResult.CriarErro("Contexto é obrigatório.");
                }

                // Obter e executar a estratégia apropriada
                var strategy = _strategyFactory.ObterStrategy(tipoLaudo);
                // A NotSupportedException from the factory, or from the strategy itself, is
                // returned with its own message. Any other exception gets the generic prefix.
                return await strategy.Processar(contexto);
            }
            catch (NotSupportedException ex)
            {
                // Tipo de laudo não suportado - retornar erro
                return LaudoProcessadoResult.CriarErro(ex.Message);
            }
            catch (Exception ex)
            {
                // Erro genérico - retornar erro
                return LaudoProcessadoResult.CriarErro($"Erro interno ao processar laudo: {ex.Message}");
            }
        }
    }
}
