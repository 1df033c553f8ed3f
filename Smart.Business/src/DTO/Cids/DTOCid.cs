/*
 * Carries a CID code together with its name.
 */
namespace Smart.Business.DTO.Cids
{
    public class DTOCid
    {
        public string CidCod { get; set; }
        public string CidNome { get; set; }
    }
}
