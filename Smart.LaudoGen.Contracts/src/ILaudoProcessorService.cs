/*
 * Processes a LaudoContexto asynchronously under a report type given as a string.
 */
using Smart.LaudoGen.Contracts.Models;

namespace Smart.LaudoGen.Contracts;

public interface ILaudoProcessorService
{
    Task<LaudoProcessadoResult> ProcessarLaudo(string tipoLaudo, LaudoContexto contexto);
    
}
