/*
 * Produces the combined report with title and antibiogram, code "13". MontaLaudoGenHelper builds
 * the text from the clinical record, and the RTF service then fills patient, generic and, if a
 * login exists, provider placeholders, in that order. A new helper is created for each report.
 * Exceptions from any step become an error result prefixed for this report type.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.LaudoGen.Core.Helpers;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Estratégia específica para processamento de laudos composto com titulo e antibiograma (tipo 13)
    /// </summary>
    public class LaudoCombinadoStrategy : LaudoGenerationStrategyBase
    {
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;

        public LaudoCombinadoStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            // Stored for the helper, since only the record and provider factories reach the base
            // constructor.
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
        }

        public override string TipoLaudo => "13";

        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            try
            {
                var montaLaudoHelper = new Smart.LaudoGen.Core.Helpers.MontaLaudoGenHelper(_rtfService, _smartDbRclContextFactory, _descritorContextFactory);

                var RegistroClinico = contexto.RegistroClinico;

                // The report code is passed as the literal "13" rather than TipoLaudo. Changing
                // one without the other would send the helper a code different from the one the
                // factory registered.
                string laudoGerado = await montaLaudoHelper.MontarLaudoGen(
                    RegistroClinico.RclCod,
                    RegistroClinico.RclTxt ?? "",
                    RegistroClinico.RclPac,
                    RegistroClinico.RclDthr,
                    "13",
                    RegistroClinico.RclTpcod ,
                    RegistroClinico.RclAmoCod ?? "",
                    RegistroClinico.RclObsAmostra ?? "",
                    RegistroClinico.RclDtColeta
                );

                // Aplicar formatação adicional específica
                laudoGerado = await _rtfService.CarregaDadosPacienteNoRtf(laudoGerado, contexto.RegistroClinico.RclPac);

                laudoGerado = await _rtfService.CarregaDadosGenericosNoRtf(laudoGerado, RegistroClinico.RclUsrLogin, RegistroClinico);

                // With an empty or null login the provider step is skipped, and the text from the
                // generic step is returned as is.
                if (!string.IsNullOrEmpty(RegistroClinico.RclUsrLogin))
                {
                    laudoGerado = await _rtfService.CarregaDadosPrestadorNoRtf(laudoGerado, RegistroClinico.RclUsrLogin, 0, false, "", "", 0);
                }

                return LaudoProcessadoResult.CriarSucesso(laudoGerado);
            }
            catch (Exception ex)
            {
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo combinado: {ex.Message}");
            }
        }
    }
}
