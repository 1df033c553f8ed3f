/*
 * Pairs an int code with a display name, and DTOControleSinaisVitais.PosAltResCod is named to
 * match Cod.
 */
namespace Smart.Application.DTO.ControleSinaisVitais
{
    public class DTOPosAltRes
    {
        public int Cod { get; set; }
        public string NomeExibicao { get; set; }
    }
}
