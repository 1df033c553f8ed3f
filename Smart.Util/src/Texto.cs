using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Smart.Util
{
    public static class Texto
    {
        private static readonly string[] Unidades =
        [
            "zero", "um", "dois", "três", "quatro", "cinco", "seis", "sete", "oito", "nove",
            "dez", "onze", "doze", "treze", "catorze", "quinze", "dezesseis", "dezessete", "dezoito", "dezenove"
        ];

        private static readonly string[] Dezenas =
            ["", "", "vinte", "trinta", "quarenta", "cinquenta", "sessenta", "setenta", "oitenta", "noventa"];

        private static readonly string[] Centenas =
            ["", "cento", "duzentos", "trezentos", "quatrocentos", "quinhentos", "seiscentos", "setecentos", "oitocentos", "novecentos"];

        // Caracteres tipográficos trocados pelo equivalente simples; os de largura zero saem do texto.
        private static readonly Dictionary<char, string> CaracteresEspeciais = new()
        {
            ['\u00A0'] = " ",
            ['\u2018'] = "'",
            ['\u2019'] = "'",
            ['\u201A'] = "'",
            ['\u201C'] = "\"",
            ['\u201D'] = "\"",
            ['\u201E'] = "\"",
            ['\u2013'] = "-",
            ['\u2014'] = "-",
            ['\u2026'] = "...",
            ['\u2022'] = "-",
            ['\u200B'] = "",
            ['\u200C'] = "",
            ['\u200D'] = "",
            ['\uFEFF'] = "",
        };

        /// <summary>
        /// Escreve o número por extenso, em minúsculas (ex.: 35 = "trinta e cinco", 100 = "cem").
        /// </summary>
        public static string NumeroPorExtenso(int numero)
        {
            if (numero == 0)
                return Unidades[0];

            if (numero < 0)
                return "menos " + NumeroPorExtenso(-(long)numero);

            return NumeroPorExtenso((long)numero);
        }

        private static string NumeroPorExtenso(long numero)
        {
            // Grupos de três dígitos, do maior para o menor: bilhões, milhões, milhares, unidades.
            (long valor, string singular, string plural)[] escalas =
            [
                (1_000_000_000, "bilhão", "bilhões"),
                (1_000_000, "milhão", "milhões"),
                (1_000, "mil", "mil"),
                (1, "", "")
            ];

            var partes = new List<string>();
            int ultimoGrupo = 0;
            foreach (var (valor, singular, plural) in escalas)
            {
                int grupo = (int)(numero / valor % 1000);
                if (grupo == 0)
                    continue;

                string parte;
                if (valor == 1)
                    parte = CentenaPorExtenso(grupo);
                else if (valor == 1_000)
                    parte = grupo == 1 ? "mil" : CentenaPorExtenso(grupo) + " mil";
                else
                    parte = CentenaPorExtenso(grupo) + " " + (grupo == 1 ? singular : plural);

                partes.Add(parte);
                ultimoGrupo = grupo;
            }

            // O último grupo leva "e" quando é menor que cem ou uma centena redonda (mil e cinco, mil e cem).
            if (partes.Count > 1 && (ultimoGrupo < 100 || ultimoGrupo % 100 == 0))
            {
                partes[^1] = "e " + partes[^1];
            }

            return string.Join(" ", partes);
        }

        private static string CentenaPorExtenso(int numero)
        {
            if (numero == 100)
                return "cem";

            var partes = new List<string>();
            int centena = numero / 100;
            int resto = numero % 100;

            if (centena > 0)
                partes.Add(Centenas[centena]);

            if (resto >= 20)
            {
                partes.Add(resto % 10 == 0 ? Dezenas[resto / 10] : Dezenas[resto / 10] + " e " + Unidades[resto % 10]);
            }
            else if (resto > 0)
            {
                partes.Add(Unidades[resto]);
            }

            return string.Join(" e ", partes);
        }

        /// <summary>
        /// Converte uma sequência hexadecimal (dois dígitos por byte, como no \txfielddata do RTF) no texto que ela
        /// representa. Bytes em UTF-16 (um zero a cada dois bytes) são lidos como UTF-16; os demais, como Latin-1.
        /// Os zeros finais de terminação são descartados.
        /// </summary>
        public static string ConvertHexadecimalString(string hexadecimal)
        {
            if (string.IsNullOrEmpty(hexadecimal))
                return string.Empty;

            byte[] bytes = Convert.FromHexString(hexadecimal.Length % 2 == 0 ? hexadecimal : hexadecimal[..^1]);

            bool utf16 = bytes.Length >= 2 && bytes.Length % 2 == 0
                && Enumerable.Range(0, bytes.Length / 2).All(i => bytes[2 * i + 1] == 0);

            string texto = utf16 ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            return texto.TrimEnd('\0');
        }

        /// <summary>
        /// Troca aspas, travessões, reticências e espaços especiais pelo caractere simples equivalente
        /// e remove os caracteres de largura zero.
        /// </summary>
        public static string ReplaceCaracterEspecial(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            var sb = new StringBuilder(texto.Length);
            foreach (char c in texto)
            {
                if (CaracteresEspeciais.TryGetValue(c, out string troca))
                    sb.Append(troca);
                else
                    sb.Append(c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Remove acentos e demais sinais diacríticos do texto (ex.: "Observação" = "Observacao").
        /// </summary>
        public static string NormalizeString(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            var sb = new StringBuilder(texto.Length);
            foreach (char c in texto.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            }

            return sb.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
