/*
 * Contract for processing one report type, identified by its TipoLaudo string.
 */
using Smart.LaudoGen.Contracts.Models;

namespace Smart.LaudoGen.Contracts;

public interface ILaudoGenerationStrategy
{
    string TipoLaudo { get; }
    Task<LaudoProcessadoResult> Processar(LaudoContexto contexto);
}
