/*
 * Pairs a CboS code with a Descricao, both starting as empty strings.
 */
namespace Smart.Application.DTO.Impressao
{
    public class DTOEspecialidadeTiss
    {
        public string CboS { get; set; } = "";
        public string Descricao { get; set; } = "";
    }
}
