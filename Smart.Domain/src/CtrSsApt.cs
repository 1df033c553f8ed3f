/*
 * A plain property holder in which CtrSaDthrVcto always holds a value, DateTime.MinValue if never
 * set, while CtrSaDthrIni may be null. CtrSaOrdem defaults to zero.
 */
using System;
namespace Smart.Domain.Entities
{
    public class CtrSsApt
    {
        
        public int  CtrSaEmpCod { get; set; }
        public string  CtrSaTpTab { get; set; }
        public string  CtrSaCodTab { get; set; }
        public DateTime  CtrSaDthrVcto { get; set; }
        public int  CtrSaOrdem { get; set; }
        public DateTime?  CtrSaDthrIni { get; set; }
    }
}
