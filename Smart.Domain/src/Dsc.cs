/*
 * Holds one entry as plain properties. DscCod is the only non-nullable field and reads as zero
 * until assigned.
 */
using System;
namespace Smart.Domain.Entities
{
    public class Dsc
    {
        
        public int  DscCod { get; set; }
        public string  DscTipo { get; set; }
        public string  DscRot { get; set; }
        public string  DscTxt { get; set; }
        public int?  DscLfFf { get; set; }
        public string  DscClasseInt { get; set; }
        public string  DscSigla { get; set; }
        public string  DscSaudedCod { get; set; }
        public decimal?  DscSaudedTam { get; set; }
        public string  DscDelLogica { get; set; }
        public DateTime?  DscDthrUltAlter { get; set; }
        /// <summary>
        /// DscOrigemCltCod is decimal?, while DscOrigemDscCod is int?, the same type as DscCod.
        /// Only DscOrigemDscCod can take a DscCod value without conversion.
        /// </summary>
        public decimal?  DscOrigemCltCod { get; set; }
        public int?  DscOrigemDscCod { get; set; }
        public string  DscUsrLoginAlter { get; set; }
        public string  DscUtc { get; set; }
        public string  DscIndVerao { get; set; }
        public string DscNome { get; set; }
    }
}
