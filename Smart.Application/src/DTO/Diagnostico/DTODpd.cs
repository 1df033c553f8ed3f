/*
 * Data holder pairing three integer keys (DpdPacReg, DpdPdgNum, DpdNum) with Dpd-prefixed strings
 * and a Login; every int reads zero when unset.
 */
namespace Smart.Application.DTO.Diagnostico
{
    public class DTODpd
    {
        public int DpdPacReg { get; set; }
        public int DpdPdgNum { get; set; }
        public int DpdNum { get; set; }
        public string DpdTip { get; set; }
        public string DpdCidTip { get; set; }
        public string DpdCidCod { get; set; }
        public string DpdDescr { get; set; }
        public string Login { get; set; }
    }
}
