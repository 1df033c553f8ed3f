/*
 * Exposes the API version text as a mutable public static field.
 */
namespace Smart.Business.UTIL;

public static class DadosAPI
{
    public static string Versao = "0.0.39";
}
