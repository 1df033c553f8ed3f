/*
 * Produces the report body for parasitological records, type 06. It builds the RTF with
 * MontaLaudoGenHelper from the clinical record that base preprocessing placed on the context. It
 * then fills in patient data, generic data and, when a releasing login exists, provider data. The
 * result goes back to the base pipeline, which replaces the standard placeholders afterwards.
 */
using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Core.Helpers;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Strategy para processamento de laudos tipo Parasitológico (tipo "06")
    /// </summary>
    public class LaudoParasitologicoStrategy : LaudoGenerationStrategyBase
    {
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;

        public LaudoParasitologicoStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            // Both factories are required. The RCL factory is also passed to the base class, which
            // uses it to load the record.
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
        }
        /// <summary>
        /// The type code that this strategy handles, also passed to the helper as smkLd.
        /// </summary>
        public override string TipoLaudo => "06";

        /// <summary>
        /// Processamento especifico para laudos do tipo Parasitológico
        /// </summary>
        /// <param name="contexto">Contexto com informações do registro clinico</param>
        /// <returns>Resultado do processamento do laudo</returns>
        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            // Exceptions are caught here and returned with a parasitology-specific message, so the
            // base class handler does not see them.
            try
            {
                // Montar o laudo especifico para Parasitológico usando MontaLaudoGenHelper
                var montaLaudoGenHelper = new MontaLaudoGenHelper(_rtfService, _smartDbRclContextFactory, _descritorContextFactory);

                // Non-null at this point, because preprocessing ends the pipeline with an error
                // when the record is missing.
                var rcl = contexto.RegistroClinico;

                // A null text, sample code or observation is passed as an empty string, and smkLd
                // receives the type code 06.
                var laudoEspecifico = await montaLaudoGenHelper.MontarLaudoGen(
                    rcl.RclCod,
                    rcl.RclTxt ?? "",
                    rcl.RclPac,
                    rcl.RclDthr,
                    smkLd: TipoLaudo,                            // Especifico para parasitológico
                    rclTpcod: rcl.RclTpcod,
                    amoCod: rcl.RclAmoCod ?? "",
                    obsAmostra: rcl.RclObsAmostra ?? "",
                    dtColeta: rcl.RclDtColeta
                );

                // Processar dados básicos comuns (paciente, usuário)
                laudoEspecifico = await _rtfService.CarregaDadosPacienteNoRtf(laudoEspecifico, rcl.RclPac);
                // Generic data here use the record's releasing login and the record itself, unlike
                // SubstituirCamposPadrao in the base class, which passes UsuarioCod and no record.
                laudoEspecifico = await _rtfService.CarregaDadosGenericosNoRtf(laudoEspecifico, rcl.RclUsrLogin, rcl);

                // Processar dados do prestador (assinatura do médico responsável)
                if (!string.IsNullOrEmpty(rcl.RclUsrLogin))
                {
                    // Runs only when a releasing login exists; without one, no provider data is
                    // loaded.
                    laudoEspecifico = await _rtfService.CarregaDadosPrestadorNoRtf(laudoEspecifico, rcl.RclUsrLogin, 0, false, "", "", 0);
                }

                return LaudoProcessadoResult.CriarSucesso(laudoEspecifico, "");
            }
            catch (Exception ex)
            {
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo parasitológico: {ex.Message}");
            }
        }
    }
}
