/*
 * Pairs a Str value with a Dados string payload.
 */
namespace Smart.Business.DTO.Customizacao
{
    public class DTOCustomizacao
    {
        public string Str { get; set; }
        public string Dados { get; set; }
    }
}
