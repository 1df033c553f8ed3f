/*
 * Holds one set of values as plain properties. CtrSDtVigIni and CtrSDtVigFim are both nullable,
 * and no ordering between them is enforced.
 */
using System;
namespace Smart.Domain.Entities
{
    public class CtrSs
    {
        
        public int  CtrSEmpCod { get; set; }
        public string  CtrSTipoCtr { get; set; }
        public string  CtrSTipoCobBen { get; set; }
        public string  CtrSIndServProc { get; set; }
        public string  CtrSTipoCobertura { get; set; }
        public decimal?  CtrSPercDesc { get; set; }
        public DateTime?  CtrSDtVigIni { get; set; }
        public DateTime?  CtrSDtVigFim { get; set; }
    }
}
