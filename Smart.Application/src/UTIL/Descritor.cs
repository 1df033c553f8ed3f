using Smart.Application.DTO.Descritor;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Smart.Application.UTIL
{
    public static class Descritor
    {
        /// <summary>
        /// Busca o resultado de um único atributo nos atributos de descritor.
        /// </summary>
        /// <param name="dscCod">Código do descritor.</param>
        /// <param name="atrNum">Número do atributo.</param>
        /// <param name="atrTipo">Tipo do atributo (Q, V, B, A, D, M, H, I, F ou AUDIO).</param>
        /// <param name="rclTxt">Texto com a sequência de atributos recebidos.</param>
        /// <param name="atrForm">Máscara numérica específica do atributo, quando informada; se vazia, usa a exibição numérica normal.</param>
        /// <returns>O resultado formatado do atributo. Retorna "@" se não encontrar.</returns>
        public static string BuscarResultado(long dscCod, long atrNum, string atrTipo, string rclTxt, string atrForm)
        {
            // "@" is the not-found result used throughout this class.
            if (string.IsNullOrWhiteSpace(atrTipo))
                return "@";
            if (rclTxt == null)
                rclTxt = string.Empty;

            string marcador = atrTipo.Trim().ToUpperInvariant();
            string tipo = marcador;
            bool isAudiometria = false;

            switch (marcador)
            {
                case "Q":
                case "D":
                case "A":
                    marcador = "&";
                    break;
                case "V":
                case "F":
                    marcador = "%";
                    break;
                case "AUDIO":
                    isAudiometria = true;
                    tipo = "V";
                    marcador = "%";
                    break;
            }

            // Adiciona um '@' extra para simular o LIKE '*...*' do VB
            string rclTxtModificado = rclTxt + "@";

            // Forma exata principal: @#<dscCod>@<atrNum><marcador>[']
            string search = $"@#{dscCod}@{atrNum}{marcador}";
            // This check sees the already-remapped marker, and D becomes "&" above, so the quote
            // is never appended.
            if (marcador == "D") search += "'"; // Para datas, adiciona a aspa simples

            int inBusca = rclTxtModificado.IndexOf(search, StringComparison.Ordinal);

            // Algumas fichas trazem o atributo com a mesma estrutura (@#dsc@atrNum), mas com tipo
            // diferente do cadastro do descritor. Nesse caso aceita outro marcador quando o caractere
            // logo após o prefixo é um marcador válido.
            if (inBusca < 0)
            {
                // Drops the marker character to get "@#dsc@atr"; then the first occurrence
                // followed by "&", "%" or a letter is accepted, and that character replaces the
                // marker.
                var searchBase = search[..^1];
                if (rclTxtModificado.Contains(searchBase, StringComparison.Ordinal))
                {
                    int offset = 0;

                    // Scanning stops after 1000 occurrences.
                    for (int g = 0; g < 1000; g++)
                    {
                        int idx = rclTxtModificado.IndexOf(searchBase, offset, StringComparison.Ordinal);
                        if (idx < 0)
                            break;

                        string marcadoresValidosRegex = "^" + Regex.Escape(searchBase) + "[&%A-Za-z]";
                        // The window is search.Length characters, exactly prefix plus one marker
                        // character.
                        var fim = rclTxtModificado.Substring(idx, Math.Min(search.Length, rclTxtModificado.Length - idx));
                        if (Regex.IsMatch(fim, marcadoresValidosRegex))
                        {
                            marcador = rclTxtModificado.Substring(idx + searchBase.Length, 1);
                            inBusca = idx;
                            break;
                        }

                        offset = idx + 1;
                    }
                }
            }

            if (inBusca < 0)
                return "@";

            // The value starts right after the prefix; the fallback marker has the same length, so
            // the offset still holds.
            int inSeek = inBusca + search.Length;

            // Grows the window one character at a time until a terminator is seen; at most 100000
            // characters are scanned.
            for (int g = 1; g <= 100000; g++)
            {
                if (inSeek + g > rclTxtModificado.Length)
                    break; // Segurança

                string tampstr = rclTxtModificado.Substring(inSeek, g);
                string tamp = tampstr[tampstr.Length - 1].ToString();

                if (tipo == "D")
                {
                    // For dates, the value is quoted: the closing quote ends it (not the opening
                    // one at g = 1) and both quotes are stripped.
                    if ((tamp == "'" && g != 1) || string.IsNullOrEmpty(tamp))
                    {
                        if (tampstr.Length >= 2)
                            tampstr = tampstr.Substring(1, tampstr.Length - 2); // Remove as aspas
                        return FinalizarBuscaRes(tampstr, marcador, tipo, atrForm, isAudiometria);
                    }
                    else if (tamp == "@")
                    {
                        tampstr = tampstr[..^1];
                        return FinalizarBuscaRes(tampstr, marcador, tipo, atrForm, isAudiometria);
                    }
                }
                else
                {
                    // Para tipos fora de "QMOV&", ':' também encerra
                    bool isColon = !"QMOV&".Contains(tipo);

                    if (tamp == "@" || string.IsNullOrEmpty(tamp) || (tamp == ":" && isColon))
                    {
                        tampstr = tampstr[..^1]; // Remove o último caractere (@ ou :)
                        return FinalizarBuscaRes(tampstr, marcador, tipo, atrForm, isAudiometria);
                    }
                }
            }

            return "@";
        }

        private static string FinalizarBuscaRes(string res, string marcador, string tipo, string atrForm, bool isAudiometria)
        {
            // Only "%"-marked values are numeric, and Q is excluded even when it falls back to
            // "%".
            if (marcador == "%" && res != "@" && tipo != "Q")
            {
                // Tratamento numérico (lendo em decimal para aplicar máscara de custo/valor)
                if (!res.Contains('\\') && !res.Contains('E') && TryParseNumber(res, out double valorNumerico))
                {
                    _ = TrimTrailingZerosPtBr(NormalizeDecimalString(res));

                    // Se for quantitativo (I) não divide por 1000, os demais divide
                    double finalValue = (tipo == "I") ? valorNumerico : (valorNumerico / 1000d);

                    // Máscara do atributo (ATR_FORM). Se vazia, exibição numérica padrão pt-BR.
                    res = TryApplyNumericMask(finalValue, atrForm)
                         ?? finalValue.ToString(CultureInfo.GetCultureInfo("pt-BR"));
                    res = TrimTrailingZerosPtBr(res);
                }
                // Validação específica de Audiometria
                if (isAudiometria)
                {
                    // Compares the final formatted text, so the stored value must display exactly
                    // as "990" after scaling and the mask.
                    if (res == "990")
                        res = "AUS";
                }
            }
            // Tipo B com marcador diferente exige valor numérico
            if (tipo == "B" && tipo != marcador && !TryParseNumber(res, out _))
                res = "@";

            // Restaura o '@' codificado no texto
            res = res.Replace("<CHR(64)>", "@");

            // Retorna "@" se Res estiver nulo, vazio ou só espaço
            if (string.IsNullOrWhiteSpace(res))
                return "@";

            return res;
        }

        /// <summary>
        /// Normaliza o texto para Double e define o culture pt-BR ao invés de en-US
        /// </summary>
        private static bool TryParseNumber(string s, out double value)
        {
            s = s.Trim();
            // Tries pt-BR first, so "1.234" reads as 1234; the invariant culture is only a
            // fallback.
            return double.TryParse(s, NumberStyles.Any, CultureInfo.GetCultureInfo("pt-BR"), out value)
                   || double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Remove separador de milhar para não bagunçar a formatação do usuário.
        /// </summary>
        private static string NormalizeDecimalString(string input)
        {
            var t = input.Trim();
            if (t.Contains('.') && t.Contains(',')) return t.Replace(".", ""); // ex: 1.234,56 -> 1234,56
            
            if (t.Contains('.') && !t.Contains(',')) return t.Replace(".", ","); // ex: 1234.56 -> 1234,56
            
            return t;
        }

        private static string TrimTrailingZerosPtBr(string s)
        {
            // Only ",00" and ",0" are trimmed; "12,50" stays as it is.
            if (s.EndsWith(",00", StringComparison.Ordinal)) s = s[..^3];
            if (s.EndsWith(",0", StringComparison.Ordinal)) s = s[..^2];
            return s;
        }

        private static string? TryApplyNumericMask(double value, string? atrForm)
        {
            if (string.IsNullOrWhiteSpace(atrForm)) return null;
            try
            {
                // Aplica a máscara com cultura pt-BR
                return value.ToString(atrForm.Trim(), CultureInfo.GetCultureInfo("pt-BR"));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Quebra a string do resultado em uma lista de objetos DTOAtributosDescritor.
        /// </summary>
        /// <param name="tipo">Tipo do formato ("03" ou "15").</param>
        /// <param name="rclTxt">O texto do resultado.</param>
        /// <param name="preencheValor">Indica se deve preencher o valor.</param>
        /// <returns>Lista de atributos encontrados.</returns>
        public static List<DTOAtributosDescritor> SplitAtr(string tipo, string rclTxt, bool preencheValor)
        {
            if (string.IsNullOrWhiteSpace(rclTxt))
                throw new Exception("Valor não pode ser nulo. SplitAtr");
            var rcl = new List<DTOAtributosDescritor>();
            string regex = "";

            // Any other format leaves an empty pattern, which matches at every position with empty
            // groups, so int.Parse then throws.
            if (tipo == "03")
                regex = @"@(\d+)#(\d+)([A-Z&%])([^@]+)";
            else if (tipo == "15")
                regex = @"@#(\d+)@(\d+)([A-Z&%])([^@]+)";

            var matches = Regex.Matches(rclTxt, regex, RegexOptions.IgnoreCase);
            foreach (Match match in matches)
            {
                var item = new DTOAtributosDescritor
                {
                    dsc_cod = int.Parse(match.Groups[1].Value),
                    atr_num = int.Parse(match.Groups[2].Value),
                    atr_tipo = match.Groups[3].Value
                };

                if (preencheValor)
                {
                    item.valor = match.Groups[4].Value;
                }

                rcl.Add(item);
            }

            return rcl;
        }

        /// <summary>
        /// Extrai o DscCod e o AtrNum a partir da string encontrada em RCL/VolCorrente.
        /// A string é dividida em '@', '#' e 'Q': o primeiro trecho é o DscCod e os 2 primeiros
        /// caracteres do segundo trecho são o AtrNum.
        /// </summary>
        /// <param name="input">String que inicia com @</param>
        /// <returns>Tupla (DscCod, AtrNum). Retorna (0,0) em caso de erro.</returns>
        public static (int DscCod, int AtrNum) GetDescAtr(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return (0, 0);

            // Splits on '@', '#' and 'Q'; for example "@#123@05Q..." gives ("123", "05..."), so
            // the result is (123, 5).
            string[] parts = input.Split(new char[] { '@', '#', 'Q' }, StringSplitOptions.RemoveEmptyEntries);
            string dscCodStr = parts.Length > 0 ? parts[0] : string.Empty;
            // The attribute number is always the first two characters of the second part; a
            // one-character part gives (0, 0).
            string atrNumStr = parts.Length > 1 && parts[1].Length >= 2 ? parts[1][..2] : string.Empty;

            if (!int.TryParse(dscCodStr, out int dscCod) || !int.TryParse(atrNumStr, out int atrNum))
            {
                return (0, 0);
            }

            return (dscCod, atrNum);
        }
    }
}
