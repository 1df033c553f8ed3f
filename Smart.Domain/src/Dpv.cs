/*
 * Points back to Dpr through a virtual navigation and also through DpvDprCod and
 * DpvDprIntBkoCodigo, which mirror Dpr's DprCod and DprIntBkoCodigo.
 */
namespace Smart.Domain.Entities
{
    public class Dpv
    {
        public virtual Dpr Dpr { get; set; }
        
        public string  DpvDprCod { get; set; }
        public string  DpvCodExterno { get; set; }
        public string  DpvCodInterno { get; set; }
        public string  DpvDprIntBkoCodigo { get; set; }
        public int  DpvEmpCod { get; set; }
    }
}
