/*
 * Turns a LaudoPdfInput into a single string, synchronously and without async work.
 */
using Smart.LaudoGen.Contracts.Models;

namespace Smart.LaudoGen.Contracts;

public interface ILaudoPdfGenerator
{
    string GerarPdfBase64(LaudoPdfInput input);
}
