/*
 * Produces the antibiogram report, registered under code "07". MontaLaudoGenHelper builds the base
 * text from the clinical record's fields, and the RTF service then fills placeholders in three
 * steps: patient data, generic data and, when a user login is present, provider data. The helper
 * is created on each call from the RTF service and the record and descriptor context factories, so
 * no state is kept between reports. Any exception in these steps becomes an error result carrying
 * its message.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.LaudoGen.Core.Helpers;
using Smart.Util;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Estratégia específica para processamento de laudos de Antibiograma (tipo 07)
    /// </summary>
    public class LaudoAntibiogramaStrategy : LaudoGenerationStrategyBase
    {
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        /// <summary>
        /// The descriptor factory is not passed to the base constructor, so it is kept here for the
        /// helper.
        /// </summary>
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;
        public LaudoAntibiogramaStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
        }

        public override string TipoLaudo => "07";

        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            try
            {
                var montaLaudoHelper = new Smart.LaudoGen.Core.Helpers.MontaLaudoGenHelper(_rtfService, _smartDbRclContextFactory, _descritorContextFactory);

                var RegistroClinico = contexto.RegistroClinico;

                // Nullable text fields are replaced by "" before the call. RclTxt, patient,
                // date-time, procedure, sample, material and collection date go in as the helper's
                // positional arguments, with TipoLaudo as the report code.
                string laudoGerado = await montaLaudoHelper.MontarLaudoGen(
                    RegistroClinico.RclCod,
                    RegistroClinico.RclTxt ?? "",                    // registroAtendimento
                    RegistroClinico.RclPac,                          // pessoa
                    RegistroClinico.RclDthr,                         // dataHora
                    TipoLaudo,                                       // codigoLaudo = "07"
                    RegistroClinico.RclTpcod,                        // procedimento
                    RegistroClinico.RclAmoCod ?? "",                 // exame
                    RegistroClinico.RclObsAmostra ?? "",             // material
                    RegistroClinico.RclDtColeta                      // dataColeta
                );

                // Aplicar formatação adicional específica
                laudoGerado = await _rtfService.CarregaDadosPacienteNoRtf(laudoGerado, RegistroClinico.RclPac);

                laudoGerado = await _rtfService.CarregaDadosGenericosNoRtf(laudoGerado, RegistroClinico.RclUsrLogin, RegistroClinico);                

                // Provider data is merged only when RclUsrLogin is non-empty. The generic step
                // above still receives the login even when it is null or empty.
                if (!string.IsNullOrEmpty(RegistroClinico.RclUsrLogin))
                {
                    laudoGerado = await _rtfService.CarregaDadosPrestadorNoRtf(laudoGerado, RegistroClinico.RclUsrLogin, 0, false, "", "", 0);
                }

                return LaudoProcessadoResult.CriarSucesso(laudoGerado);
            }
            catch (Exception ex)
            {
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo antibiograma: {ex.Message}");
            }
        }
    }
}
