/*
 * Has the same shape as CtrSs under longer names, with no counterpart to CtrSTipoCobertura. Its
 * percentage and date fields are nullable, and nothing in code links it to CtrSs.
 */
using System;
namespace Smart.Domain.Entities
{
    public class CtrSsc
    {
        
        public int  CtrSscEmpCod { get; set; }
        public string  CtrSscTipoContrato { get; set; }
        public string  CtrSscTipoCobrancaBeneficio { get; set; }
        public string  CtrSscIndServProc { get; set; }
        public decimal?  CtrSscPercDesc { get; set; }
        public DateTime?  CtrSscDtVigIni { get; set; }
        public DateTime?  CtrSscDtVigFim { get; set; }
    }
}
