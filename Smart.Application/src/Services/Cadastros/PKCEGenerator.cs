/*
 * Creates a PKCE pair: a random 43-character verifier and its SHA-256 challenge in Base64URL form.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Smart.Application.Services.Cadastros
{
    public static class PkceGenerator
    {
        private const string Caracteres = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private const int Tamanho = 43;

        public static (string CodeVerifier, string CodeChallenge) Gerar()
        {
            // 1. Gera o code_verifier
            var bytes = RandomNumberGenerator.GetBytes(Tamanho);
            // Each random byte selects a character by modulo 62: byte 200 gives 200 % 62 = 14,
            // which is 'O'.
            var codeVerifier = new string(bytes
                .Select(b => Caracteres[b % Caracteres.Length])
                .ToArray());

            // 2. Gera o code_challenge (SHA256 do verifier em Base64URL)
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(codeVerifier));
            // The 32-byte hash gives 44 Base64 characters ending in one '='. Trimming it and
            // swapping '+' and '/' yields 43 URL-safe characters.
            var codeChallenge = Convert.ToBase64String(hash)
                .TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');

            return (codeVerifier, codeChallenge);
        }
    }
}
