/*
 * Two asynchronous print operations, each turning a LaudoContexto into a LaudoProcessadoResult.
 */
using Smart.LaudoGen.Contracts.Models;

namespace Smart.LaudoGen.Contracts;

public interface ILaudoImpressaoService
{
    Task<LaudoProcessadoResult> GerarImpressaoRegistroClinico(LaudoContexto contexto);
    Task<LaudoProcessadoResult> GerarImpressaoAtestado(LaudoContexto contexto);
}
