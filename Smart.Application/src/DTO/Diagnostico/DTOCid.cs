/*
 * Plain data holder of three string properties, CidCod, CidTip and CidNome, with no logic.
 */
namespace Smart.Application.DTO.Diagnostico
{
    public class DTOCid
    {
        public string CidCod { get; set; }
        public string CidTip { get; set; }
        public string CidNome { get; set; }
    }
}
