/*
 * Indexes the injected strategies by their TipoLaudo code and returns the one matching a requested
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smart.LaudoGen.Contracts;

namespace Smart.LaudoGen.Core
{
    /// <summary>
    /// Factory que retorna a estratégia apropriada baseada no tipo de laudo
    /// </summary>
    public class LaudoStrategyFactory : ILaudoStrategyFactory
    {
        private readonly IReadOnlyDictionary<string, ILaudoGenerationStrategy> _strategies;

        public LaudoStrategyFactory(IEnumerable<ILaudoGenerationStrategy> strategies)
        {
            // Keys use the default ordinal, case-sensitive comparison, so "07" and " 07" differ.
            // Two strategies with the same code make ToDictionary throw an ArgumentException at
            // construction.
            _strategies = strategies.ToDictionary(s => s.TipoLaudo, s => s);
        }

        public ILaudoGenerationStrategy ObterStrategy(string tipoLaudo)
        {
            if (_strategies.TryGetValue(tipoLaudo, out var strategy))
            {
                return strategy;
            }

            throw new NotSupportedException($"O tipo de laudo '{tipoLaudo}' não é suportado.");
        }
    }
}
