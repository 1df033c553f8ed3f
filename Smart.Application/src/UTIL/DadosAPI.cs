/*
 * Holds the API version string in a mutable static field.
 */
namespace Smart.Application.UTIL
{
    public static class DadosAPI
    {
        public static string Versao = "0.0.39";
    }
}
