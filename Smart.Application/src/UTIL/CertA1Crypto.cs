using Smart.Application.Extensao;
using System.Security.Cryptography;
using System.Text;

namespace Smart.Application.UTIL
{
    /// <summary>
    /// Criptografia de arquivo do certificado A1 (.pfx) usando AES-GCM com chave derivada (SHA-256)
    /// de um segredo da aplicação. Formato salvo no Base64: [nonce 12][tag 16][ciphertext].
    /// </summary>
    public static class CertA1Crypto
    {
        /// <summary>
        /// The key is 32 bytes (SHA-256 of the secret), so AES-256-GCM is used; changing the secret
        /// makes every stored value unreadable.
        /// </summary>
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("<CERT_A1_KEY_SECRET>"));

        private const int NonceSize = 12;
        private const int TagSize = 16;

        /// <summary>
        /// Cifra o texto informado e retorna Base64. Texto vazio retorna o próprio valor; null retorna vazio.
        /// </summary>
        public static string EncryptTexto(string valor)
        {
            if (string.IsNullOrEmpty(valor))
                return valor ?? string.Empty;

            return Convert.ToBase64String(EncryptBytes(Encoding.UTF8.GetBytes(valor)));
        }

        /// <summary>
        /// Decifra um Base64 produzido por <see cref="EncryptTexto"/>. Texto vazio retorna o próprio valor; null retorna vazio.
        /// </summary>
        public static string DecryptTexto(string valor)
        {
            if (string.IsNullOrEmpty(valor))
                return valor ?? string.Empty;

            return Encoding.UTF8.GetString(DecryptBytes(Convert.FromBase64String(valor)));
        }

        /// <summary>
        /// Cifra os bytes informados (ex.: conteúdo do .pfx) e retorna [nonce][tag][ciphertext].
        /// Array vazio retorna o próprio valor; null retorna array vazio.
        /// </summary>
        public static byte[] EncryptBytes(byte[] dados)
        {
            if (dados == null || dados.Length == 0)
                return dados ?? Array.Empty<byte>();

            // A fresh random nonce on every call; reusing a nonce with the same key would break
            // GCM.
            byte[] nonce = RandomNumberGenerator.GetBytes(NonceSize);
            byte[] cipher = new byte[dados.Length];
            byte[] tag = new byte[TagSize];

            using var aesGcm = new AesGcm(Key, TagSize);
            aesGcm.Encrypt(nonce, dados, cipher, tag);

            // Layout example: 100 plaintext bytes give 12 + 16 + 100 = 128 output bytes.
            var resultado = new byte[NonceSize + TagSize + cipher.Length];
            Buffer.BlockCopy(nonce, 0, resultado, 0, NonceSize);
            Buffer.BlockCopy(tag, 0, resultado, NonceSize, TagSize);
            Buffer.BlockCopy(cipher, 0, resultado, NonceSize + TagSize, cipher.Length);

            return resultado;
        }

        /// <summary>
        /// Decifra um array produzido por <see cref="EncryptBytes"/>.
        /// Array vazio retorna o próprio valor; null retorna array vazio.
        /// </summary>
        public static byte[] DecryptBytes(byte[] dados)
        {
            if (dados == null || dados.Length == 0)
                return dados ?? Array.Empty<byte>();

            // Shorter than nonce plus tag cannot be valid; exactly 28 bytes decrypts to an empty
            // array.
            if (dados.Length < NonceSize + TagSize)
                throw new SmartErrorException("Conteúdo cifrado inválido.");

            byte[] nonce = dados[..NonceSize];
            byte[] tag = dados[NonceSize..(NonceSize + TagSize)];
            byte[] cipher = dados[(NonceSize + TagSize)..];
            byte[] plain = new byte[cipher.Length];

            using var aesGcm = new AesGcm(Key, TagSize);
            // Throws if the tag does not verify, for a wrong key or tampered data, so no partial
            // plaintext is returned.
            aesGcm.Decrypt(nonce, cipher, tag, plain);

            return plain;
        }
    }
}
