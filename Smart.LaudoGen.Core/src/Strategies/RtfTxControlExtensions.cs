using System.Globalization;
using System.Text;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Ajustes do RTF gravado pelo TX Text Control antes do preenchimento dos campos do laudo.
    /// </summary>
    public static class RtfTxControlExtensions
    {
        private static readonly Encoding Cp1252 = CodePagesEncodingProvider.Instance.GetEncoding(1252);

        /// <summary>
        /// Tira o "\*" que o TX Text Control grava antes das definições de campo
        /// ("{\*\txfielddef" vira "{\txfielddef"), para que a busca de campos do documento os encontre.
        /// </summary>
        public static string RemoverBarraAsterisco(this string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf;

            return rtf.Replace(@"{\*\txfielddef", @"{\txfielddef");
        }

        /// <summary>
        /// Escreve os caracteres acentuados soltos no texto como escapes RTF: "\'hh" na página de
        /// código 1252 ou, fora dela, "\uN?".
        /// </summary>
        public static string TratarAcentuacaoTxControl(this string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf;

            var saida = new StringBuilder(rtf.Length);
            foreach (char c in rtf)
            {
                if (c < 128)
                {
                    saida.Append(c);
                    continue;
                }

                byte[] bytes = Cp1252.GetBytes(new[] { c });
                if (bytes.Length == 1 && bytes[0] != (byte)'?')
                    saida.Append("\\'").Append(bytes[0].ToString("x2"));
                else
                    saida.Append("\\u").Append(((short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
            }

            return saida.ToString();
        }
    }
}
