/*
 * Cleans RTF text for report output through static passes, each a fixed-order chain of RtfUtil
 * calls. Body text has a pre pass and a post pass. Band text goes through FinalizarBanda, and
 * ConcatenarDetalheNoCorpo runs a detail through it before appending it to a body. The only shared
 * state is two read-only compiled regexes. Every method except ConcatenarDetalheNoCorpo returns an
 * empty string for null input and returns empty input as is.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Smart.Util;

namespace Smart.LaudoGen.Core.Rtf
{
    /// <summary>
    /// Pipeline de RTF para foco de laudo (corpo + banda).
    /// </summary>
    public static class LaudoRtfPipeline
    {
        /// <summary>
        /// Matches a brace group made only of control words, such as {\b\i}, plus any control words
        /// after it and a trailing comma; PosProcessarCorpo deletes the whole match.
        /// </summary>
        private static readonly Regex CheckboxVazioRegex = new(
            @"\{(?:\\[a-z]+[-]?\d*\s?)+\}(?:\\[a-zA-Z]+[-]?\d*\s?)*,",
            RegexOptions.Compiled);

        /// <summary>
        /// Matches a whole {\fldrslt{{@...}}} group whose inner text starts with @ and holds no
        /// closing brace.
        /// </summary>
        private static readonly Regex FldrsltNaoResolvidoRegex = new(
            @"\{\\fldrslt\{\{@[^}]+\}\}\}",
            RegexOptions.Compiled);

        public static string PreProcessarCorpo(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf ?? string.Empty;

            rtf = RtfUtil.RemoverCampoFormulario(rtf);
            rtf = RtfUtil.ResolverCamposTxControl(rtf);
            return rtf;
        }

        public static string PosProcessarCorpo(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf ?? string.Empty;

            rtf = RtfUtil.RemoverSombreamentoFormulario(rtf);
            rtf = RtfUtil.NormalizarBracesRtf(rtf);
            rtf = CheckboxVazioRegex.Replace(rtf, string.Empty);
            rtf = FldrsltNaoResolvidoRegex.Replace(rtf, string.Empty);
            rtf = RtfUtil.RetirarChaves(rtf);
            rtf = RtfUtil.RemoverCampoFormulario(rtf);
            rtf = RtfUtil.RemoverMarcadoresFormularioVisiveis(rtf);
            return rtf;
        }

        public static string LimparBanda(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf ?? string.Empty;

            return RtfUtil.RemoverCamposNaoPreenchidos(rtf);
        }

        /// <summary>
        /// Alguns RTF chegam como string com aspas JSON ao redor — desembrulha antes de processar.
        /// </summary>
        public static string DesembalarRtfComAspasEnvolventes(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf ?? string.Empty;

            // The trimmed copy is used only for the quote check and unwrapping; input without
            // surrounding quotes is returned untrimmed.
            var t = rtf.Trim();
            if (t.Length < 2 || t[0] != '"' || t[t.Length - 1] != '"')
                return rtf;

            try
            {
                // Reading the text as a JSON string removes the quotes and also unescapes, so
                // "{\\rtf1}" with its quotes becomes {\rtf1}.
                return JsonConvert.DeserializeObject<string>(t) ?? rtf;
            }
            catch
            {
                // Invalid JSON falls back to cutting off the two quotes and leaves any escapes as
                // they are.
                return t.Substring(1, t.Length - 2);
            }
        }

        /// <summary>
        /// Cola o RTF de detalhe, já finalizado, no fim do corpo.
        /// </summary>
        public static string ConcatenarDetalheNoCorpo(string corpo, string detalhe)
        {
            // An invalid detail is ignored and the body is returned unchanged.
            if (!RtfUtil.EhRtfValido(detalhe))
                return corpo;

            // The detail is finalized as a band before it is pasted into the body.
            return RtfUtil.RemoverSobraNoFimDoRtf(RtfUtil.PasteRTF(corpo, FinalizarBanda(detalhe), ""));
        }

        /// <summary>
        /// Finaliza RTF de banda.
        /// </summary>
        public static string FinalizarBanda(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf ?? string.Empty;

            rtf = RtfUtil.RemoverSombreamentoFormulario(rtf);
            rtf = LimparBanda(rtf);
            rtf = RtfUtil.NormalizarBracesRtf(rtf);
            rtf = RtfUtil.RetirarChaves(rtf);
            rtf = RtfUtil.RemoverCampoFormulario(rtf);
            rtf = RtfUtil.RemoverMarcadoresFormularioVisiveis(rtf);
            return rtf;
        }
    }
}
