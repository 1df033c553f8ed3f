/*
 * Carries five string fields for a convênio, from CnvCod and CnvNome through CnvInst, with no
 * behavior.
 */
using System.Security.Cryptography.X509Certificates;

namespace Smart.Business.DTO.Convenio
{
    public class DTOConvenio
    {

        public string CnvCod { get; set; }
        public string CnvNome { get; set; }
        public string CnvRsoc { get; set; }
        public string CnvFone { get; set; }
        public string CnvInst { get; set; }


    }
}
