/*
 * Names page kinds as string constants, which are compiled into callers as literal values.
 */
namespace Smart.Application.DTO.Diagnostico
{
    public static class TipoPagina
    {
        public const string Questionario = "QUESTIONARIO";
        public const string Vacina = "VACINA";
        public const string Fixed = "FIXED";
    }
}
