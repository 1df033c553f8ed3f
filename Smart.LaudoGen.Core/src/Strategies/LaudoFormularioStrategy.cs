/*
 * Builds the final report text for form-type reports (type "15") from a clinical record.
 * ProcessarLaudoEspecifico picks the source RTF: the configured default model if it is valid RTF,
 * otherwise the record's own text or a matching sibling record's text. It then fills standard and
 * provider placeholders, extracts the form fields and resolves their values. Values come from the
 * record's RCD entries, or, for older reports with no RCDs, from the values already written in the
 * original RTF. AplicarCamposFormulario applies the values, and PosProcessarLaudo runs the base
 * placeholder pass on the result.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.Util;
using System.Text.RegularExpressions;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Estratégia específica para processar laudos do tipo Formulário
    /// </summary>
    public class LaudoFormularioStrategy : LaudoGenerationStrategyBase
    {
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;

        private const string SentinelSecaoVazia = "";

        public LaudoFormularioStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<Infrastructure.Persistence.Context.SmartDbPrestadorContext> prestadorContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            // The same factory is also handed to the base class; this copy is kept for the
            // fallback lookup of a matching record.
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
        }

        /// <summary>
        /// This code is also passed to ProcessarCamposRTF in AplicarCamposFormulario.
        /// </summary>
        public override string TipoLaudo => "15";

        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            try
            {
                var rcl = contexto.RegistroClinico;
                // The context is opened for the whole call but is queried only in the fallback
                // branch below, and it is disposed when the method returns.
                using var dbContextRcl = _smartDbRclContextFactory.CreateDbContext();

                // O modelo padrão é usado quando é um RTF válido; sem modelo padrão o registro não é processado.
                string originalRclLaudoRtf = rcl.RclLaudoRtf;
                string laudoDefault = ObterLaudoDefault(rcl.RclCod);
                if (string.IsNullOrEmpty(laudoDefault))
                {
                    return LaudoProcessadoResult.CriarErro("Esse registro não possui laudo padrão configurado.");
                }
                // After the check above, laudoDefault is never empty here, so the else branch runs
                // only when the default model fails RTF validation.
                if (!string.IsNullOrEmpty(laudoDefault) && ValidarLaudoRtf(laudoDefault))
                {
                    rcl.RclLaudoRtf = laudoDefault;
                }
                else if (!ValidarLaudoRtf(rcl.RclLaudoRtf))
                {
                    // Segunda tentativa: busca outro registro RCL com o mesmo paciente, código, data/hora e tipo.
                    var rclAlternativo = await dbContextRcl.Rcls
                        .Where(r => r.RclPac == rcl.RclPac
                                 && r.RclCod == rcl.RclCod
                                 && r.RclDthr == rcl.RclDthr
                                 && r.RclTpcod == rcl.RclTpcod)
                        .FirstOrDefaultAsync();
                    // If no match is found, or the match has empty text, the record keeps its
                    // current RTF even though it failed validation.
                    if (rclAlternativo != null && !string.IsNullOrEmpty(rclAlternativo.RclLaudoRtf))
                    {
                        rcl.RclLaudoRtf = rclAlternativo.RclLaudoRtf;
                    }
                }

                rcl.RclLaudoRtf = await SubstituirCamposPadrao(rcl.RclLaudoRtf, contexto);
                rcl.RclLaudoRtf = await _rtfService.CarregaDadosPrestadorNoRtf(
                    rcl.RclLaudoRtf, rcl.RclUsrLogin, 0, false, "", "", 0);

                // Fields are extracted only after the standard and provider substitutions have
                // been applied to the text.
                var todosCampos = RtfUtil.ExtrairCampos(rcl.RclLaudoRtf);
                var rcds = BuscarRcds(rcl, true);
                // Legacy path: there are no RCD values, the model has fields, and the original
                // text is valid RTF without a field result like "{\fldrslt{@12#034A", which would
                // mark keys already embedded. In that case values are taken from the original text
                // instead.
                if (rcds.Count == 0 && todosCampos.Count > 0
                    && ValidarLaudoRtf(originalRclLaudoRtf)
                    && !Regex.IsMatch(originalRclLaudoRtf, @"\{\\fldrslt\{[^}]*@\d+#\d{2,3}[A-Za-z]"))
                {
                    var valoresDoRclLaudoRtf = ExtrairValoresDeRclLaudoRtf(originalRclLaudoRtf, todosCampos);
                    if (valoresDoRclLaudoRtf.Count > 0)
                    {
                        var valoresLegado = MontarValoresCampos(todosCampos, valoresDoRclLaudoRtf);
                        rcl.RclLaudoRtf = AplicarCamposFormulario(rcl.RclLaudoRtf, valoresLegado);
                        return LaudoProcessadoResult.CriarSucesso(rcl.RclLaudoRtf);
                    }

                    // When nothing could be read from the original text, it is returned unchanged,
                    // and the filled-in model is discarded.
                    return LaudoProcessadoResult.CriarSucesso(originalRclLaudoRtf);
                }

                var valoresCampos = MontarValoresCampos(todosCampos, rcds);
                rcl.RclLaudoRtf = AplicarCamposFormulario(rcl.RclLaudoRtf, valoresCampos);
                return LaudoProcessadoResult.CriarSucesso(rcl.RclLaudoRtf);
            }
            catch (Exception ex)
            {
                // Any failure becomes an error result carrying only the exception message. Nothing
                // is rethrown.
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo formulário: {ex.Message}");
            }
        }

        protected override LaudoProcessadoResult PosProcessarLaudo(string rtfProcessado, LaudoContexto contexto)
        {
            // Null or empty text is returned as success unchanged, skipping the base placeholder
            // pass.
            if (string.IsNullOrEmpty(rtfProcessado))
                return LaudoProcessadoResult.CriarSucesso(rtfProcessado);

            return LaudoProcessadoResult.CriarSucesso(
                ProcessarPlaceholdersPadrao(rtfProcessado, contexto.RegistroClinico, contexto.Servico));
        }

        /// <summary>
        /// Caminho único para montar o RTF final de formulário: aplica os valores dos campos
        /// e remove sobras de chaves.
        /// </summary>
        private string AplicarCamposFormulario(string rtf, Dictionary<string, string> valores)
        {
            rtf = RtfUtil.LimparCamposRtf(rtf);
            rtf = _rtfService.ProcessarCamposRTF(rtf, valores, TipoLaudo);
            rtf = RtfUtil.RetirarChaves(rtf);
            // Comma cleanup runs after the values are applied. Runs of commas collapse first, then
            // a comma right after a colon is dropped, e.g. "Idade:  ,,x" → "Idade:  ,x" → "Idade:
            // x".
            rtf = Regex.Replace(rtf, @",{2,}", ",");
            rtf = Regex.Replace(rtf, @"(:\s*),", "$1");
            return rtf;
        }

        private static string NormalizarChaveCampoFormulario(string chave)
        {
            if (string.IsNullOrEmpty(chave))
                return chave;

            // Leading zeros in the numeric part are removed by the int parse, so "@007#12a"
            // becomes "@7#12A". Keys that don't match the pattern, or whose number won't parse as
            // int, are only upper-cased. Null or empty keys are returned as they are.
            var match = RegexChaveCampoFormulario.Match(chave);
            if (!match.Success || !int.TryParse(match.Groups["dsc"].Value, out var dscNumero))
                return chave.ToUpperInvariant();

            return $"@{dscNumero}{match.Groups["rest"].Value}".ToUpperInvariant();
        }

        private static bool ValidarLaudoRtf(string rtf)
        {
            return RtfUtil.EhRtfValido(rtf);
        }

        private static Dictionary<string, string> MontarValoresCampos(
            List<string> todosCampos,
            Dictionary<string, string> rcds)
        {
            var valores = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var rcdsNormalizados = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // When several RCD keys normalize to the same key, the first one seen wins and later
            // ones are ignored.
            foreach (var rcdItem in rcds)
            {
                var chaveNormalizada = NormalizarChaveCampoFormulario(rcdItem.Key);
                if (!rcdsNormalizados.ContainsKey(chaveNormalizada))
                    rcdsNormalizados[chaveNormalizada] = rcdItem.Value;
            }

            // Every extracted field gets an entry, so the result always has one key per distinct
            // field name, with an empty string when no value was found.
            foreach (var chave in todosCampos)
            {
                // Ordem: chave exata, chave normalizada e, por último, a chave sem o último caractere.
                // Sem correspondência o campo fica vazio.
                if (rcds.TryGetValue(chave, out var valorExato))
                {
                    valores[chave] = NormalizarValorCampo(valorExato);
                    continue;
                }

                if (rcdsNormalizados.TryGetValue(NormalizarChaveCampoFormulario(chave), out var valorNormalizado))
                {
                    valores[chave] = NormalizarValorCampo(valorNormalizado);
                    continue;
                }

                // For "@7#123A" the prefix is "@7#123". A one-character key is used as it is.
                var prefixo = chave.Length <= 1 ? chave : chave.Substring(0, chave.Length - 1);
                var rcdEncontrado = rcds.FirstOrDefault(kv => kv.Key.Equals(prefixo, StringComparison.OrdinalIgnoreCase));
                // FirstOrDefault on a dictionary yields a default pair with a null Key when
                // nothing matches, which is what this null check detects.
                valores[chave] = rcdEncontrado.Key != null ? NormalizarValorCampo(rcdEncontrado.Value) : string.Empty;
            }
            return valores;
        }

        private static string NormalizarValorCampo(string? valor)
        {
            // Values that RtfUtil considers empty become "", and everything else is trimmed.
            if (RtfUtil.EhValorAtributoVazio(valor))
                return string.Empty;

            return valor!.Trim();
        }

        /// <summary>
        /// The key shape is "@", a number, then "#" followed by two or three digits and one letter,
        /// anchored at both ends. NormalizarChaveCampoFormulario reads the "dsc" and "rest" groups.
        /// </summary>
        private static readonly Regex RegexChaveCampoFormulario = new Regex(
            @"^(?<prefix>@)(?<dsc>\d+)(?<rest>#\d{2,3}[A-Za-z])$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private static System.Collections.Generic.Dictionary<string, string> ExtrairValoresDeRclLaudoRtf(
            string rtf,
            System.Collections.Generic.List<string> campos)
        {
            var valores = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (var chave in campos)
            {
                // Only the first case-insensitive occurrence of each key is used to locate its
                // field result.
                var idxNum = rtf.IndexOf(chave, StringComparison.OrdinalIgnoreCase);
                if (idxNum < 0)
                    continue;

                var valor = RtfUtil.ExtrairValorPlanoFldrslt(rtf, idxNum);
                // Empty values are left out, so MontarValoresCampos later resolves those fields
                // through its other lookups or leaves them empty.
                if (!string.IsNullOrEmpty(valor))
                    valores[chave] = valor;
            }

            return valores;
        }

        // A seção (\{...\}) que contém o sentinel é excluída; sem seção delimitada, apenas o sentinel é retirado.
        private static string RemoverSecoesSentinel(string? rtf)
        {
            if (string.IsNullOrWhiteSpace(rtf))
                return rtf;

            while (true)
            {
                var sentinelIdx = rtf.IndexOf(SentinelSecaoVazia, StringComparison.Ordinal);
                if (sentinelIdx < 0)
                    break;

                var abreIdx = rtf.LastIndexOf(@"\{", sentinelIdx, StringComparison.Ordinal);
                if (abreIdx < 0)
                {
                    rtf = rtf.Replace(SentinelSecaoVazia, "");
                    continue;
                }

                var fechaIdx = rtf.IndexOf(@"\}", sentinelIdx, StringComparison.Ordinal);
                if (fechaIdx < 0)
                {
                    rtf = rtf.Replace(SentinelSecaoVazia, "");
                    continue;
                }
                // Moves past the two characters of "\}" so that the removal also deletes the
                // closing marker.
                fechaIdx += 2;

                // Guards against a closing marker that does not come after the opening one. In
                // that case only the sentinel text is stripped.
                if (fechaIdx <= abreIdx)
                {
                    rtf = rtf.Replace(SentinelSecaoVazia, "");
                    continue;
                }

                rtf = rtf.Remove(abreIdx, fechaIdx - abreIdx);
            }

            return rtf;
        }
    }
}
