/*
 * Pairs an int CtrSsEmpCod with a string CtrSsStrCod and has no behavior.
 */
namespace Smart.Domain.Entities
{
    public class CtrSsStr
    {
        
        public int  CtrSsEmpCod { get; set; }
        public string  CtrSsStrCod { get; set; }
    }
}
