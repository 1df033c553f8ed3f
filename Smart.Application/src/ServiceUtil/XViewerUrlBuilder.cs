/*
 * Builds a viewer URL whose query carries an accession number, a Unix time in seconds, a lowercase
 * hex HMAC-SHA1 of the two joined, and a fixed r value.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Smart.Application.ServiceUtil;

public static class XViewerUrlBuilder
{
    private const string ParametroR = "5";

    public static string Montar(string host, string pontoEntrada, string chave, string accessionNumber, long epochSegundos)
    {
        var tEpoch = epochSegundos.ToString(CultureInfo.InvariantCulture);
        var payload = accessionNumber + tEpoch;
        var h = CalcularHmacSha1(payload, chave);

        // pontoEntrada must already end with the query separator, since "a=" follows it directly,
        // and the values are not URL-encoded. Example: accession "A1" with 12345 signs "A112345".
        return $"{host}{pontoEntrada}a={accessionNumber}&t={tEpoch}&h={h}&r={ParametroR}";
    }

    private static string CalcularHmacSha1(string payload, string chave)
    {
        var chaveBytes = Encoding.UTF8.GetBytes(chave);
        var payloadBytes = Encoding.UTF8.GetBytes(payload);

        using var hmac = new HMACSHA1(chaveBytes);
        var hash = hmac.ComputeHash(payloadBytes);
        return Convert.ToHexString(hash).ToLowerInvariant();
    }
}
