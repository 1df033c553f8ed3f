/*
 * Pairs a substance code with its display name as strings.
 */
namespace Smart.Application.DTO.Alerta
{
    public class DTOSubstancia
    {
        public string Cod { get; set; }
        public string Nome { get; set; }
    }
}
