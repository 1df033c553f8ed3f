/*
 * Holds the same three string properties as DTOCid, declared as a separate type with no logic.
 */
namespace Smart.Application.DTO.Diagnostico
{
    public class DTOCidDpg
    {
        public string CidCod { get; set; }
        public string CidTip { get; set; }
        public string CidNome { get; set; }
    }
}
