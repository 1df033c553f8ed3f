/*
 * Provides three independent hashing helpers. GenerateMD5 re-encodes text into code page 1252
 * before hashing and returns lowercase hex. FCripSenha shifts password characters using the login
 * as a rolling key. Crypto maps numeric algorithm identifiers to hash implementations, checks the
 * digest length and reports success as 1 and failure as -1, with out parameters rather than
 * exceptions. The methods share no state.
 */
using System.Text;
using System.Security.Cryptography;

namespace Smart.Business.UTIL;

public static class MD5Crypt
{
    public static string GenerateMD5(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            throw new System.ArgumentException("A string de entrada não pode ser nula ou vazia.");
        }

        // Converter a string de entrada para ISO 8859-1
        var encodingSource = Encoding.UTF8;
        // The target encoding is code page 1252. The digest is taken over those bytes, not over
        // the UTF-8 bytes.
        var encodingTarget = Encoding.GetEncoding(1252);

        // Converter a string para bytes usando o encoding UTF-8 (ou outro se necessário)
        var inputBytes = encodingSource.GetBytes(input);

        // Realizar a conversão de encoding de UTF-8 para ISO 8859-1
        var convertedBytes = Encoding.Convert(encodingSource, encodingTarget, inputBytes);

        // Gerar o MD5
        using (MD5 md5 = MD5.Create())
        {
            byte[] hashBytes = md5.ComputeHash(convertedBytes);
            StringBuilder sb = new();

            // Each byte becomes two lowercase hex characters, so MD5's 16 bytes yield 32
            // characters.
            for (int i = 0; i < hashBytes.Length; i++)
                sb.Append(hashBytes[i].ToString("x2")); // Converter bytes para hexadecimal

            return sb.ToString();
        }
    }

    public static string FCripSenha(string p_slogin, string p_ssenha)
    {
        string valida = "";
        string sTexto;
        int I;
        int intascii;
        int intascii2;
        int deslocamento;

        for (I = 1; I <= p_ssenha.Length; I++)
        {
            sTexto = p_ssenha.Substring(I - 1, 1);
            intascii = sTexto[0];
            // Positions are 1-based and the key index wraps, so with a 5-character login positions
            // 1 to 4 use login characters 1 to 4 and position 5 uses character 0. An empty login
            // with a non-empty password throws DivideByZeroException.
            deslocamento = I % p_slogin.Length;
            intascii2 = (I + p_slogin[deslocamento]);
            intascii2 %= 10;
            // For 'A' (65) and a key remainder of 3: 94 - 21 - 3 = 70, giving 'F'.
            intascii2 = 94 - (intascii - 44) - intascii2;

            // The character is replaced only when both the original and the shifted code lie in
            // 41..93; otherwise it is kept unchanged.
            if (intascii >= 41 && intascii <= 93 && intascii2 >= 41 && intascii2 <= 93)
            {
                char charValue = (char)intascii2;
                valida += charValue;
            }
            else
                valida += sTexto;
        }

        return valida;
    }

    public static int Crypto(uint al_algo, int al_algo_len, byte[] ab_data, out string as_encrypttext, out string as_error)
    {
        as_encrypttext = string.Empty;
        as_error = string.Empty;

        // Any exception, such as a null ab_data, is turned into -1 with its message in as_error.
        try
        {
            HashAlgorithm hashAlgorithm = null;

            // An unrecognised identifier returns -1 before any hashing is done.
            switch (al_algo)
            {
                case 32771: // Crypt2.CALG_MD5
                    hashAlgorithm = System.Security.Cryptography.MD5.Create();
                    break;
                case 32772: // Crypt2.CALG_SHA1
                    hashAlgorithm = System.Security.Cryptography.SHA1.Create();
                    break;
                case 32780: // Crypt2.CALG_SHA_256
                    hashAlgorithm = System.Security.Cryptography.SHA256.Create();
                    break;
                case 32781: // Crypt2.CALG_SHA_384
                    hashAlgorithm = System.Security.Cryptography.SHA384.Create();
                    break;
                case 32782: // Crypt2.CALG_SHA_512
                    hashAlgorithm = System.Security.Cryptography.SHA512.Create();
                    break;
                default:
                    as_error = "Unsupported algorithm";
                    return -1;
            }

            // al_algo_len must equal the digest size in bytes: 16, 20, 32, 48 or 64 for the five
            // algorithms. A mismatch returns -1 and leaves as_encrypttext empty.
            byte[] hashBytes = hashAlgorithm.ComputeHash(ab_data);
            
            // Validar length
            if (hashBytes.Length != al_algo_len)
            {
                as_error = $"Unexpected hash length. Expected {al_algo_len}, got {hashBytes.Length}";
                return -1;
            }

            // Converter para hex
            var builder = new StringBuilder();
            foreach (var b in hashBytes)
            {
                builder.Append(b.ToString("x2"));
            }

            // On success the hex text is twice al_algo_len characters long.
            as_encrypttext = builder.ToString();
            return 1; // sucesso
        }
        catch (System.Exception ex)
        {
            as_error = "Hashing failed: " + ex.Message;
            return -1;
        }
    }
}
