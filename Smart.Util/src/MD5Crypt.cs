/*
 * Provides hashing and text-transformation helpers that return lowercase hexadecimal or
 * transformed strings. GenerateMD5 hashes the Windows-1252 bytes of a string. FCripSenha shifts
 * each password character by an amount derived from its position and the login characters. Crypto
 * chooses a hash algorithm by a numeric identifier, checks the digest length and reports the
 * outcome through a status code and out strings.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Smart.Util
{
    public static class MD5Crypt
    {
        public static string GenerateMD5(string input)
        {
            if (String.IsNullOrEmpty(input))
            {
                // Null or empty input throws ArgumentException instead of hashing an empty byte
                // array.
                throw new ArgumentException("A string de entrada não pode ser nula ou vazia.");
            }

            Encoding utf8 = Encoding.UTF8;
            Encoding iso8859_1 = Encoding.GetEncoding(1252); // Encoding Windows-1252 (acentuação Latino1)

            // Converter a string de entrada de UTF-8 para Windows-1252
            byte[] inputBytesUtf8 = utf8.GetBytes(input);
            // The digest is computed over Windows-1252 bytes, not UTF-8, so "é" contributes one
            // byte rather than two. This matters when matching hashes made by other code.
            byte[] inputBytesIso8859_1 = Encoding.Convert(utf8, iso8859_1, inputBytesUtf8);

            using (MD5 md5 = MD5.Create())
            {
                // Calcular o hash MD5 dos bytes da string de entrada
                byte[] hashBytes = md5.ComputeHash(inputBytesIso8859_1);

                // Converter o hash de bytes para uma string hexadecimal
                StringBuilder hash = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    hash.Append(hashBytes[i].ToString("x2"));
                }

                return hash.ToString();
            }
        }

        /// <summary>
        /// Maps each password character one for one, so the output has the same length. Password
        /// position i, counted from 1, pairs with login[i % login.Length]; an empty login throws
        /// DivideByZeroException. Example: login "ab" and password "A" give i = 1, login char 'b'
        /// (98), offset (1 + 98) % 10 = 9, and 94 - (65 - 44) - 9 = 64, which is '@'.
        /// </summary>
        public static string FCripSenha(string p_slogin, string p_ssenha)
        {
            string ret;
            string filhote;
            string aux;
            int valor;

            ret = "";


            for (int i = 1; i <= p_ssenha.Length; i++)
            {
                filhote = p_ssenha.Substring(i - 1, 1);
                valor = filhote[0];

                int aux_usuario = i % p_slogin.Length;
                int aux_char_usuario = p_slogin[aux_usuario];

                int valor_calc2 = i + aux_char_usuario;
                valor_calc2 %= 10;

                int valor_calc = 94 - (valor - 44) - valor_calc2;

                // Verifica se o valor calculado está no intervalo ASCII permitido
                if (valor >= 41 && valor <= 93 && valor_calc >= 41 && valor_calc <= 93)
                {
                    aux = Convert.ToString((char)valor_calc);
                    ret += aux;
                }
                else
                {
                    ret += filhote;
                }
            }
            return ret;
        }


        /// <summary>
        /// Returns 1 and the lowercase hex digest on success, or -1 with a message in as_error for
        /// an unknown identifier, a length mismatch or any exception. al_algo_len is the digest
        /// length in bytes; for example, SHA-256 needs 32, otherwise -1 is returned even though
        /// hashing worked.
        /// </summary>
        public static int Crypto(uint al_algo, int al_algo_len, byte[] ab_data, out string as_encrypttext, out string as_error)
        {

            as_encrypttext = string.Empty;
            as_error = string.Empty;

            try
            {
                HashAlgorithm hasher;
                switch (al_algo)
                {
                    case 0x8003: // CALG_MD5
                        hasher = MD5.Create();
                        break;
                    case 0x8004: // CALG_SHA1
                        hasher = SHA1.Create();
                        break;
                    case 0x800C: // CALG_SHA_256
                        hasher = SHA256.Create();
                        break;
                    case 0x800D: // CALG_SHA_384
                        hasher = SHA384.Create();
                        break;
                    case 0x800E: // CALG_SHA_512
                        hasher = SHA512.Create();
                        break;
                    default:
                        as_error = "Unsupported algorithm";
                        return -1;
                }

                byte[] hash = hasher.ComputeHash(ab_data);

                if (hash.Length != al_algo_len)
                {
                    as_error = $"Unexpected hash length. Expected {al_algo_len}, got {hash.Length}";
                    return -1;
                }

                var sb = new StringBuilder();
                foreach (var b in hash)
                    sb.Append(b.ToString("x2"));

                as_encrypttext = sb.ToString();
                return 1;
            }
            catch (Exception ex)
            {
                as_error = "Hashing failed: " + ex.Message;
                return -1;
            }
        }
    }
}
