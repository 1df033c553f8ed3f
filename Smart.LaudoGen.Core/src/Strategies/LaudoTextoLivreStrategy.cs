/*
 * Returns the free text of a type "99" report, reading the record again from the RCL database by
 * its four key values taken from the context. A stored RclTxt equal to the exact text "Texto
 * Livre" means the content is in RclLaudoRtf instead, and any plain text found is converted to RTF
 * before being returned. A missing record or empty text yields a successful empty result, not an
 * error.
 */
using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.Util;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Estratégia para laudos de Texto Livre (Tipo 99)
    /// Texto livre do usuário, sem interferência de processamento
    /// </summary>
    public class LaudoTextoLivreStrategy : LaudoGenerationStrategyBase
    {
        /// <summary>
        /// Used only to reread the record, not to write it.
        /// </summary>
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;

        public LaudoTextoLivreStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
        }

        /// <inheritdoc/>
        public override string TipoLaudo => "99"; // Laudo de Texto Livre

        /// <inheritdoc/>
        protected override LaudoProcessadoResult ValidarContexto(LaudoContexto contexto)
        {
            // Base validation failures are passed on unchanged; otherwise this returns success
            // with empty text in place of whatever the base returned.
            var validacao = base.ValidarContexto(contexto);
            if (!validacao.Sucesso)
                return validacao;

            // Para texto livre, retornar string vazia (texto livre não requer processamento)
            return LaudoProcessadoResult.CriarSucesso("");
        }

        /// <inheritdoc/>
        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            try
            {
                // The context lives only for this call, and the record is matched on RclCod,
                // RclDthr, RclPac and RclTpcod all together.
                using var dbContext = _smartDbRclContextFactory.CreateDbContext();
                
                // Buscar do banco RCL diretamente (sem passar por ProcessarLaudo)
                var rcl = await dbContext.Rcls
                    .FirstOrDefaultAsync(r => r.RclCod == contexto.RclCod 
                                           && r.RclDthr == contexto.RclDthr 
                                           && r.RclPac == contexto.RclPac
                                           && r.RclTpcod == contexto.RclTpcod);
                
                // Covers both a record that was not found and one with null or empty text.
                if (string.IsNullOrEmpty(rcl?.RclTxt))
                {
                    return LaudoProcessadoResult.CriarSucesso("");
                }

                string textoLivre = rcl.RclTxt;

                // Se RCL_TXT contém placeholder "Texto Livre", buscar RCL_LAUDO_RTF
                if (textoLivre == "Texto Livre")
                {
                    // The comparison is exact and case-sensitive; a null RclLaudoRtf becomes an
                    // empty string, which skips conversion below.
                    textoLivre = rcl.RclLaudoRtf ?? "";
                }

                // Se não for RTF, converter para RTF
                if (!string.IsNullOrEmpty(textoLivre) && !RtfUtil.EhRtf(textoLivre))
                {
                    // Plain text such as "Normal" is not RTF, so it is wrapped by
                    // ConverterTextoParaRtf; text already in RTF is returned as stored.
                    textoLivre = RtfUtil.ConverterTextoParaRtf(textoLivre);
                }

                return LaudoProcessadoResult.CriarSucesso(textoLivre);
            }
            catch (Exception ex)
            {
                // Any failure, including the database read, returns an error result that includes
                // the exception message.
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo texto livre: {ex.Message}");
            }
        }
    }
}
