/*
 * Produces the miscellaneous report, code "03", from RTF text stored on the clinical record rather
 * than from the helper the other types use. A text already accepted by RclLaudoRtfEhValido is
 * returned untouched. Otherwise the default text for the record's code replaces it when one
 * exists, paragraph tags are stripped, text clean-ups run, and placeholders are filled from
 * standard fields, provider data and the record's key/value pairs. Each step writes back to
 * contexto.RegistroClinico.RclLaudoRtf, so the caller's record holds the processed text
 * afterwards.
 */
using System.Text.RegularExpressions;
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
    /// Estratégia específica para processamento de laudos de Diversos (tipo 03)
    /// </summary>
    public class LaudoDiversosStrategy : LaudoGenerationStrategyBase
    {
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        private readonly IDbContextFactory<SmartDbDescritorContext> _smartDbDescritorContextFactory;
        public LaudoDiversosStrategy(ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbDescritorContext> smartDbDescritorContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory
            ) : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _smartDbDescritorContextFactory = smartDbDescritorContextFactory ?? throw new ArgumentNullException(nameof(smartDbDescritorContextFactory));
        }

        public override string TipoLaudo => "03";

        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            try
            {
                using var dbRcl = _smartDbRclContextFactory.CreateDbContext();

                var RegistroClinico = contexto.RegistroClinico;

                if (RclLaudoRtfEhValido(contexto.RegistroClinico.RclLaudoRtf))
                    return LaudoProcessadoResult.CriarSucesso(RegistroClinico.RclLaudoRtf);

                var TextoDefault = ObterLaudoDefault(RegistroClinico.RclCod);

                // An empty default keeps the record's current text; any other value, e.g. a
                // non-empty template for the code, overwrites it.
                RegistroClinico.RclLaudoRtf = TextoDefault == "" ? RegistroClinico.RclLaudoRtf : TextoDefault;

                // The pattern "</?P>" removes both <P> and </P> in any letter case, e.g.
                // "<p>Texto</p>" becomes "Texto". It runs only when a closing tag is present.
                if (!string.IsNullOrEmpty(RegistroClinico.RclLaudoRtf) && RegistroClinico.RclLaudoRtf.Contains("</P>", StringComparison.OrdinalIgnoreCase))
                    RegistroClinico.RclLaudoRtf = Regex.Replace(RegistroClinico.RclLaudoRtf, "</?P>", "", RegexOptions.IgnoreCase);

                RegistroClinico.RclLaudoRtf = RegistroClinico.RclLaudoRtf.RemoverBarraAsterisco();
                RegistroClinico.RclLaudoRtf = RegistroClinico.RclLaudoRtf.TratarAcentuacaoTxControl();

                // Processamento específico para Laudo Diversos
                RegistroClinico.RclLaudoRtf = await SubstituirCamposPadrao(RegistroClinico.RclLaudoRtf, contexto);
                RegistroClinico.RclLaudoRtf = await _rtfService.CarregaDadosPrestadorNoRtf(RegistroClinico.RclLaudoRtf, RegistroClinico.RclUsrLogin);
                RegistroClinico.RclLaudoRtf = PreencheCampos(RegistroClinico.RclLaudoRtf, contexto);

                return LaudoProcessadoResult.CriarSucesso(RegistroClinico.RclLaudoRtf);
            }
            catch (Exception ex)
            {
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo diversos: {ex.Message}");
            }
        }

        /// <summary>
        /// Fills placeholders from BuscarRcds, then blanks every field whose name ends in 'C' and
        /// had no value. Example: with fields NOMEC and IDADE and only IDADE returned, IDADE gets
        /// its value and NOMEC is emptied. A field without the trailing 'C' and with no value is
        /// left in place. Field names are read from the incoming text, so fields that appear only
        /// through substituted values are not blanked.
        /// </summary>
        private string PreencheCampos(string rtf, LaudoContexto contexto)
        {
            var campos = rtf.ListarCampos();
            var parames = BuscarRcds(contexto.RegistroClinico, false);

            foreach (var kp in parames)
            {
                rtf = rtf.SubstituirValor(kp.Key, kp.Value);
            }

            var listaC = campos.Where(x => x.EndsWith('C'));

            if (listaC.Any())
            {
                foreach (var item in listaC)
                {
                    if (!parames.Any(x => x.Key == item))
                        rtf = rtf.SubstituirValorVazio(item);
                }
            }

            return rtf;
        }
    }
}
