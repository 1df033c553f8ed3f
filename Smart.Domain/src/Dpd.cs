/*
 * Holds one entry with a virtual Pat navigation paired with the string DpdPatCod, and setting one
 * does not update the other within this class. DpdPsvIni and DpdDthrIni are non-nullable, while
 * DpdPsvFim and DpdDthrFim are nullable, so an entry can have a start with no end.
 */
using System;
namespace Smart.Domain.Entities
{
    public class Dpd
    {
        public virtual Pat DpdPatCodNavigation { get; set; }
        
        public int  DpdPacReg { get; set; }
        public int  DpdPdgNum { get; set; }
        public int  DpdNum { get; set; }
        public string  DpdTipo { get; set; }
        public string  DpdCidTip { get; set; }
        public string  DpdCidCod { get; set; }
        public string  DpdDescr { get; set; }
        public int  DpdPsvIni { get; set; }
        public DateTime  DpdDthrIni { get; set; }
        public int?  DpdPsvFim { get; set; }
        public DateTime?  DpdDthrFim { get; set; }
        public string  DpdEtdCidTip { get; set; }
        public string  DpdEtdCidCod { get; set; }
        public string  DpdEtdTipo { get; set; }
        public string  DpdEtdCod { get; set; }
        public string  DpdPatCod { get; set; }
        /// <summary>
        /// DpdIdxN1 and DpdCondutaPri are int?, so they stay null, not zero, when unassigned.
        /// </summary>
        public int?  DpdIdxN1 { get; set; }
        public DateTime?  DpdDthrEstad { get; set; }
        public string  DpdCondutaStatus { get; set; }
        public int?  DpdCondutaPri { get; set; }
        public DateTime? DpdDth { get; set; }
        public string DpdLet { get; set; }
        public string DpdCod { get; set; }
        public string DpdUsoCod { get; set; }
        public string DpdDelLogica { get; set; }
        public string DpdParam { get; set; }
        public string DpdTituloExtra { get; set; }
    }
}
