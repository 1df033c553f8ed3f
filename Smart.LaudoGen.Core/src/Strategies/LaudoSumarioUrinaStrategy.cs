/*
 * Builds a type "05" report by always delegating to MontaLaudoGenHelper with the clinical record's
 * data, with no descriptor lookup or atestado check. The assembled text then goes through the
 * patient, generic and, for a non-empty login, prestador loaders of the RTF service in that order.
 * Any exception becomes an error result carrying its message.
 */
using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Estratégia para laudos de Sumário de Urina (Tipo 05)
    /// </summary>
    public class LaudoSumarioUrinaStrategy : LaudoGenerationStrategyBase
    {
        /// <summary>
        /// Held here so that it can be handed to MontaLaudoGenHelper along with the descriptor
        /// factory.
        /// </summary>
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;

        /// <summary>
        /// Only the two factories stored here are null-checked; the other dependencies go to the
        /// base constructor.
        /// </summary>
        public LaudoSumarioUrinaStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
        }

        /// <inheritdoc/>
        public override string TipoLaudo => "05"; // Laudo de Sumário de Urina

        /// <inheritdoc/>
        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            try
            {
                // Usar MontaLaudoGen similar aos laudos externos
                var montaHelper = new Helpers.MontaLaudoGenHelper(this._rtfService, this._smartDbRclContextFactory, this._descritorContextFactory);
                var rcl = contexto.RegistroClinico;
                
                // Null text, sample code and sample notes are passed as empty strings, and "05"
                // tells the helper which report type to assemble.
                string textoExame = await montaHelper.MontarLaudoGen(
                    rcl.RclCod,
                    rcl.RclTxt ?? "",
                    rcl.RclPac,
                    rcl.RclDthr,
                    "05",
                    rcl.RclTpcod,
                    rcl.RclAmoCod ?? "",
                    rcl.RclObsAmostra ?? "",
                    rcl.RclDtColeta
                );
                
                // Carregar dados do paciente e genéricos (prestador: do exame, não do login atual).
                textoExame = await _rtfService.CarregaDadosPacienteNoRtf(textoExame, rcl.RclPac);
                // The helper's text is passed on here with no emptiness check, so an empty
                // assembly still ends as a success.
                textoExame = await _rtfService.CarregaDadosGenericosNoRtf(textoExame, rcl.RclUsrLogin, rcl);
                if (!string.IsNullOrEmpty(rcl.RclUsrLogin))
                {
                    // Prestador data comes from the record's login, not the current user; this
                    // step is skipped when the login is null or empty.
                    textoExame = await _rtfService.CarregaDadosPrestadorNoRtf(textoExame, rcl.RclUsrLogin, 0, false, "", "", 0);
                }
                
                return LaudoProcessadoResult.CriarSucesso(textoExame);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, prefixed to identify this report type.
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo sumário de urina: {ex.Message}");
            }
        }
    }
}
