/*
 * Lets a GET request carry its query as one base64url-encoded JSON object in the q parameter.
 * Invoke checks and decodes q. BuildQueryBuilder then parses the JSON and merges the other query
 * parameters with the flattened JSON properties. The rebuilt string replaces the request's
 * QueryString before the next middleware runs. If parsing or rebuilding fails, the original query
 * is kept.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Smart.Api.Middleware
{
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

            // Only a GET with a non-blank q that decodes as base64url reaches this block; whether
            // it holds valid JSON is found out later.
            if (IsValidEncodedQuery(req, out var json))
            {
                // JsonDocument.Parse throws on malformed JSON, and the empty catch then keeps the
                // original QueryString and lets the request continue.
                try
                {
                    var qb = BuildQueryBuilder(req, json);
                    req.QueryString = qb.ToQueryString();
                }
                catch
                {
                }
            }

            await _next(context);
        }

        private static bool IsValidEncodedQuery(HttpRequest req, out string json)
        {
            json = null;

            if (!HttpMethods.IsGet(req.Method))
                return false;

            if (!req.Query.TryGetValue("q", out var token))
                return false;

            // When q is repeated, only its first value is used.
            var encoded = token.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(encoded))
                return false;

            byte[] bytes;
            try
            {
                bytes = Base64UrlDecode(encoded);
            }
            catch (FormatException)
            {
                return false;
            }
            // Invalid UTF-8 sequences become replacement characters here rather than causing a
            // failure.
            json = Encoding.UTF8.GetString(bytes);

            return true;
        }

        private static QueryBuilder BuildQueryBuilder(HttpRequest req, string json)
        {
            using var doc = JsonDocument.Parse(json);

            // A JSON array or scalar returns an empty builder, which clears the request's whole
            // query string, including parameters other than q.
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
                return new QueryBuilder();

            var qb = new QueryBuilder();

            // Original parameters come first and JSON ones after, so a key present in both appears
            // twice in the new query.
            AddOriginalQueryParams(req, qb);
            AddJsonParams(doc.RootElement, qb);

            return qb;
        }

        private static void AddOriginalQueryParams(HttpRequest req, QueryBuilder qb)
        {
            foreach (var kv in req.Query)
            {
                // q itself is skipped, matched case-insensitively, so the encoded payload is not
                // carried into the rebuilt query.
                if (string.Equals(kv.Key, "q", StringComparison.OrdinalIgnoreCase))
                    continue;

                foreach (var v in kv.Value)
                    qb.Add(kv.Key, v);
            }
        }

        /// <summary>
        /// Flattens nested objects into dotted keys, for example {"a":{"b":1},"c":[2,3]} gives
        /// a.b=1&amp;c=2&amp;c=3.
        /// </summary>
        private static void AddJsonParams(JsonElement element, QueryBuilder qb, string prefix = null)
        {
            foreach (var prop in element.EnumerateObject())
            {
                var key = string.IsNullOrEmpty(prefix) ? prop.Name : $"{prefix}.{prop.Name}";

                switch (prop.Value.ValueKind)
                {
                    case JsonValueKind.Object:
                        AddJsonParams(prop.Value, qb, key);
                        break;

                    case JsonValueKind.Array:
                        // Each array item becomes a repeated key. Objects or arrays inside an
                        // array fall to the default branch of JsonPrimitiveToString and are
                        // written as raw JSON text.
                        foreach (var item in prop.Value.EnumerateArray())
                        {
                            qb.Add(key, JsonPrimitiveToString(item));
                        }
                        break;

                    default:
                        qb.Add(key, JsonPrimitiveToString(prop.Value));
                        break;
                }
            }
        }

        /// <summary>
        /// Null maps to an empty value, so the key is still added: {"x":null} gives x=.
        /// </summary>
        private static string JsonPrimitiveToString(JsonElement el) => el.ValueKind switch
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
            // Whole numbers that fit in a long are written unchanged. Others, such as 1.5, go
            // through double with the invariant culture, so the decimal separator is always a dot.
            if (el.TryGetInt64(out var l))
                return l.ToString();
            if (el.TryGetDouble(out var d))
                return d.ToString(CultureInfo.InvariantCulture);

            return el.ToString();
        }

        /// <summary>
        /// Maps '-' and '_' back to '+' and '/' and restores the padding from the length mod 4, so
        /// a 6-character token gets "==". A remainder of 1 gets no padding;
        /// Convert.FromBase64String then throws FormatException, which IsValidEncodedQuery treats
        /// as not encoded.
        /// </summary>
        private static byte[] Base64UrlDecode(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            switch (s.Length % 4)
            {
                case 2: s += "=="; break;
                case 3: s += "="; break;
            }
            return Convert.FromBase64String(s);
        }
    }

    /// <summary>
    /// The middleware is inserted where this is called, so only components registered after it see
    /// the rebuilt query.
    /// </summary>
    public static class DecryptQueryMiddlewareExtensions
    {
        public static IApplicationBuilder UseQueryParamDecryptor(this IApplicationBuilder app)
        {
            return app.UseMiddleware<DecryptQueryMiddleware>();
        }
    }
}
