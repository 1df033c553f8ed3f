/*
 * Turns a report's layout input into a printed document by copying its record type, band
 * references, paper id and size, and margin values into a DTOImpressao. It then hands that
 * DTOImpressao to the injected SyncFusion helper's ConfigurarImpressao and returns that call's
 * string result unchanged.
 */
using Smart.Application.DTO.Impressao;
using Smart.Application.UTIL.Syncfusion;
using Smart.LaudoGen.Contracts;

namespace Smart.Application.Services.LaudoGen;

public class LaudoPdfGenerator : ILaudoPdfGenerator
{
    private readonly SyncFusion _syncFusion;

    public LaudoPdfGenerator(SyncFusion syncFusion)
    {
        _syncFusion = syncFusion;
    }

    /// <summary>
    /// CabecalhoRodapeNasMargens is always the negation of PreservarMargensCorpo, so the two flags
    /// are never both true. For example, PreservarMargensCorpo = true gives
    /// CabecalhoRodapeNasMargens = false.
    /// </summary>
    public string GerarPdfBase64(LaudoPdfInput input) =>
        _syncFusion.ConfigurarImpressao(new DTOImpressao
        {
            TipoRegistro           = input.TipoRegistro,
            regDetail              = input.RegDetail,
            regCab                 = input.RegCab,
            regRod                 = input.RegRod,
            PplId                  = input.PplId,
            PplAltura              = input.PplAltura,
            PplLargura             = input.PplLargura,
            PplMDir                = input.PplMDir,
            PplMEsq                = input.PplMEsq,
            PplMSup                = input.PplMSup,
            PplMInf                = input.PplMInf,
            MargemEsquerdaPt       = input.MargemEsquerdaPt,
            MargemDireitaPt        = input.MargemDireitaPt,
            MargemSuperiorPt       = input.MargemSuperiorPt,
            MargemInferiorPt       = input.MargemInferiorPt,
            PreservarMargensCorpo  = input.PreservarMargensCorpo,
            CabecalhoRodapeNasMargens = !input.PreservarMargensCorpo
        });
}
