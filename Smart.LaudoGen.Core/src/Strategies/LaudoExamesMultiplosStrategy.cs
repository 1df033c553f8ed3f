/*
 * Produces the multiple-exams report, code "11". MontaLaudoGenHelper builds the text from the
 * clinical record's fields, and the RTF service then fills patient, generic and, when a login
 * exists, provider placeholders in sequence. The helper is created per call from the RTF service
 * and the record and descriptor context factories. Any exception becomes an error result with a
 * prefix naming this report type.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.LaudoGen.Core.Helpers;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Estratégia específica para processamento de laudos de ExamesMultiplos (tipo 11)
    /// </summary>
    public class LaudoExamesMultiplosStrategy : LaudoGenerationStrategyBase
    {
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;

        public LaudoExamesMultiplosStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
        }

        /// <summary>
        /// Key under which the factory registers this strategy, and the code sent to the helper.
        /// </summary>
        public override string TipoLaudo => "11";

        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            try
            {
                var montaLaudoHelper = new Smart.LaudoGen.Core.Helpers.MontaLaudoGenHelper(_rtfService, _smartDbRclContextFactory, _descritorContextFactory);

                var RegistroClinico = contexto.RegistroClinico;

                // Nullable text fields go in as "", so the helper receives empty strings rather
                // than null.
                string laudoGerado = await montaLaudoHelper.MontarLaudoGen(
                    RegistroClinico.RclCod,
                    RegistroClinico.RclTxt ?? "",
                    RegistroClinico.RclPac,
                    RegistroClinico.RclDthr,
                    TipoLaudo,
                    RegistroClinico.RclTpcod,
                    RegistroClinico.RclAmoCod ?? "",
                    RegistroClinico.RclObsAmostra ?? "",
                    RegistroClinico.RclDtColeta
                );

                // Aplicar formatação adicional específica
                laudoGerado = await _rtfService.CarregaDadosPacienteNoRtf(laudoGerado, RegistroClinico.RclPac);

                laudoGerado = await _rtfService.CarregaDadosGenericosNoRtf(laudoGerado, RegistroClinico.RclUsrLogin, RegistroClinico);                

                // A null or empty RclUsrLogin skips only the provider step; the generic step runs
                // with whatever login is present.
                if (!string.IsNullOrEmpty(RegistroClinico.RclUsrLogin))
                {
                    laudoGerado = await _rtfService.CarregaDadosPrestadorNoRtf(laudoGerado, RegistroClinico.RclUsrLogin, 0, false, "", "", 0);
                }

                return LaudoProcessadoResult.CriarSucesso(laudoGerado);
            }
            catch (Exception ex)
            {
                // The message prefix is the only thing in the result that tells this type's
                // failures apart from those of the other strategies.
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo exames múltiplos: {ex.Message}");
            }
        }
    }
}
