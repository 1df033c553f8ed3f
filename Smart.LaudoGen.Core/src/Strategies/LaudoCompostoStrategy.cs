/*
 * Produces the composite report, code "02". MontaLaudoGenHelper assembles the text from the
 * clinical record, and the RTF service's patient, generic and provider placeholder steps then run
 * on it, the last only when the record has a login. Each step takes the previous step's output.
 * Errors anywhere are returned as an error result rather than thrown.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.LaudoGen.Core.Helpers;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Estratégia específica para processamento de laudos compostos (tipo 02)
    /// </summary>
    public class LaudoCompostoStrategy : LaudoGenerationStrategyBase
    {
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;

        public LaudoCompostoStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            // Null factories fail at construction with ArgumentNullException rather than later,
            // during a report.
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
        }

        public override string TipoLaudo => "02";

        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            try
            {
                var montaLaudoHelper = new Smart.LaudoGen.Core.Helpers.MontaLaudoGenHelper(_rtfService, _smartDbRclContextFactory, _descritorContextFactory);

                var RegistroClinico = contexto.RegistroClinico;

                // Null RclTxt, RclAmoCod and RclObsAmostra become "", so the helper never receives
                // null for them. The code sent is TipoLaudo, "02".
                string laudoGerado = await montaLaudoHelper.MontarLaudoGen(
                    RegistroClinico.RclCod,
                    RegistroClinico.RclTxt ?? "",
                    RegistroClinico.RclPac,
                    RegistroClinico.RclDthr,
                    TipoLaudo,
                    RegistroClinico.RclTpcod ,
                    RegistroClinico.RclAmoCod ?? "",
                    RegistroClinico.RclObsAmostra ?? "",
                    RegistroClinico.RclDtColeta
                );

                // Aplicar formatação adicional específica
                laudoGerado = await _rtfService.CarregaDadosPacienteNoRtf(laudoGerado, contexto.RegistroClinico.RclPac);

                laudoGerado = await _rtfService.CarregaDadosGenericosNoRtf(laudoGerado, RegistroClinico.RclUsrLogin, RegistroClinico);

                if (!string.IsNullOrEmpty(RegistroClinico.RclUsrLogin))
                {
                    // The provider step uses fixed values for its remaining arguments: 0, false,
                    // two empty strings and 0.
                    laudoGerado = await _rtfService.CarregaDadosPrestadorNoRtf(laudoGerado, RegistroClinico.RclUsrLogin, 0, false, "", "", 0);
                }

                return LaudoProcessadoResult.CriarSucesso(laudoGerado);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the exception type and stack trace do not reach the
                // result.
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo composto: {ex.Message}");
            }
        }
    }
}
