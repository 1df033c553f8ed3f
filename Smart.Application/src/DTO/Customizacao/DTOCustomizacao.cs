/*
 * Pairs a Str value with a Dados value as two plain strings.
 */
namespace Smart.Application.DTO.Customizacao
{
    public class DTOCustomizacao
    {
        public string Str { get; set; }
        public string Dados { get; set; }
    }
}
