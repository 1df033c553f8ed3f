/*
 * For GET requests that carry a q parameter, decodes q from Base64URL into UTF-8 JSON and rewrites
 * the query string. The other original parameters are kept, and the JSON object's properties are
 * appended as flat keys. IsValidEncodedQuery does the decoding and BuildQueryBuilder the
 * rebuilding, and Invoke then replaces req.QueryString before calling the next component. Any
 * failure leaves the query as it was.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;

// para QueryBuilder
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Smart.Api.Shared.Middleware;

public class DecryptQueryMiddleware
{
    private readonly RequestDelegate _next;

    public DecryptQueryMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task Invoke(HttpContext context)
    {
        var req = context.Request;

        // só decodifica quando houver um único parâmetro q válido
        if (IsValidEncodedQuery(req, out string? json))
        {
            // Malformed JSON throws a JsonException that lands in the empty catch, so the request
            // keeps its original query string.
            try
            {
                // cria o QueryBuilder com os parâmetros decodificados
                var qb = BuildQueryBuilder(req, json!);

                // injeta a QueryString final na requisição
                req.QueryString = qb.ToQueryString();
            }
            catch
            {
                // falha silenciosa; segue a vida
            }
        }

        await _next(context);
    }

    /* ---------- helpers privados ---------- */

    private static bool IsValidEncodedQuery(HttpRequest req, out string? json)
    {
        json = null;

        if (!HttpMethods.IsGet(req.Method)) return false;
        // The query collection matches keys regardless of case, so Q counts as q, consistent with
        // the case-insensitive skip in AddOriginalQueryParams.
        if (!req.Query.TryGetValue("q", out var values)) return false;

        // só um valor de q é suportado
        var base64Url = values.FirstOrDefault();
        if (string.IsNullOrWhiteSpace(base64Url)) return false;

        // converte Base64URL -> bytes
        byte[] bytes;
        try
        {
            bytes = Base64UrlDecode(base64Url);
        }
        catch (FormatException)
        {
            return false;
        }

        // bytes -> string JSON
        json = Encoding.UTF8.GetString(bytes);
        return true;
    }

    private static QueryBuilder BuildQueryBuilder(HttpRequest req, string json)
    {
        // Parse JSON
        using var doc = JsonDocument.Parse(json);
        // A JSON array or scalar at the root gives an empty builder, which clears the whole query
        // string, original parameters included.
        if (doc.RootElement.ValueKind != JsonValueKind.Object)
            return new QueryBuilder();

        var qb = new QueryBuilder();

        // Copia os parâmetros originais, exceto o próprio q
        AddOriginalQueryParams(req, qb);

        // Adiciona os parâmetros retirados do JSON (objetos aninhados viram "a.b.c")
        AddJsonParams(doc.RootElement, qb);

        return qb;
    }

    private static void AddOriginalQueryParams(HttpRequest req, QueryBuilder qb)
    {
        foreach (var kvp in req.Query)
        {
            if (string.Equals(kvp.Key, "q", StringComparison.OrdinalIgnoreCase))
                continue;

            foreach (var v in kvp.Value)
                qb.Add(kvp.Key, v!);
        }
    }

    private static void AddJsonParams(JsonElement element, QueryBuilder qb, string? prefix = null)
    {
        foreach (var prop in element.EnumerateObject())
        {
            // Nested names are joined with dots: {"a":{"b":1},"t":[2,3]} produces a.b=1, t=2 and
            // t=3.
            var key = string.IsNullOrEmpty(prefix) ? prop.Name : $"{prefix}.{prop.Name}";

            switch (prop.Value.ValueKind)
            {
                case JsonValueKind.Object:
                    AddJsonParams(prop.Value, qb, key);
                    break;
                case JsonValueKind.Array:
                    // Array items become repeated values of the same key; an object or array
                    // inside an array reaches the default branch of JsonPrimitiveToString and is
                    // added as raw JSON text.
                    foreach (var item in prop.Value.EnumerateArray())
                        qb.Add(key, JsonPrimitiveToString(item));
                    break;
                default:
                    qb.Add(key, JsonPrimitiveToString(prop.Value));
                    break;
            }
        }
    }

    private static string JsonPrimitiveToString(JsonElement el) =>
        el.ValueKind switch
        {
            JsonValueKind.String => el.GetString() ?? string.Empty,
            JsonValueKind.Number => FormatNumber(el),
            JsonValueKind.True => "true",
            JsonValueKind.False => "false",
            JsonValueKind.Null => string.Empty,
            _ => el.ToString()
        };

    private static string FormatNumber(JsonElement el)
    {
        // Integers come out without decimals; other numbers go through double with invariant
        // culture, so 1.50 becomes 1.5 on any server locale.
        if (el.TryGetInt64(out var i64)) return i64.ToString();
        if (el.TryGetDouble(out var d)) return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
        return el.ToString();
    }

    private static byte[] Base64UrlDecode(string s)
    {
        // Maps the URL-safe alphabet back to standard Base64 and restores padding: a length of 10
        // leaves remainder 2 and gets "==". Remainder 1 is not padded, and FromBase64String then
        // throws FormatException.
        s = s.Replace('-', '+').Replace('_', '/');
        switch (s.Length % 4)
        {
            case 2: s += "=="; break;
            case 3: s += "="; break;
        }
        return Convert.FromBase64String(s);
    }
}
