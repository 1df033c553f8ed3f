/*
 * Maps a report type string to its ILaudoGenerationStrategy instance.
 */
namespace Smart.LaudoGen.Contracts;

public interface ILaudoStrategyFactory
{
    ILaudoGenerationStrategy ObterStrategy(string tipoLaudo);
}
