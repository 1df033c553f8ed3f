/*
 * Stores one set of readings as independent properties, with no derived values or range checks, so
 * each nullable reading stays null until a caller assigns it. Only CtlPac, CtlHsp and CtlDthr are
 * non-nullable, and they read as zero or DateTime.MinValue when unassigned.
 */
using System;
namespace Smart.Domain.Entities
{
    public class Ctl
    {
        
        /// <summary>
        /// CtlPac and CtlHsp are int and short, the same types as Cth's CthPacReg and CthHspNum.
        /// </summary>
        public int  CtlPac { get; set; }
        public short  CtlHsp { get; set; }
        /// <summary>
        /// CtlTemp is the only double? reading and the rest are decimal?, so arithmetic that mixes
        /// them needs a cast.
        /// </summary>
        public double?  CtlTemp { get; set; }
        public decimal?  CtlPr { get; set; }
        public decimal?  CtlTas { get; set; }
        public decimal?  CtlTad { get; set; }
        public decimal?  CtlPam { get; set; }
        public decimal?  CtlResp { get; set; }
        public decimal?  CtlPvc { get; set; }
        public decimal?  CtlPcp { get; set; }
        public decimal?  CtlDc { get; set; }
        public decimal?  CtlGlic { get; set; }
        public decimal?  CtlGlm { get; set; }
        public DateTime  CtlDthr { get; set; }
        public decimal?  CtlPic { get; set; }
        public decimal?  CtlSato2 { get; set; }
        public decimal?  CtlFc { get; set; }
        public decimal?  CtlRc { get; set; }
        public decimal?  CtlDor { get; set; }
        public decimal?  CtlPeso { get; set; }
        public string  CtlDecubito { get; set; }
        public string  CtlNivelConsciencia { get; set; }
        public decimal?  CtlPni { get; set; }
        public decimal?  CtlDensUri { get; set; }
        public decimal?  CtlPhUri { get; set; }
        public string  CtlUsrLogin { get; set; }
        public DateTime?  CtlDthrReg { get; set; }
        /// <summary>
        /// CtlDelLogica, CtlDelUsrLogin, CtlDelDthr and CtlMotivoDel are separate fields, and
        /// nothing here keeps them consistent with each other.
        /// </summary>
        public string  CtlDelLogica { get; set; }
        public string  CtlDelUsrLogin { get; set; }
        public DateTime?  CtlDelDthr { get; set; }
        public decimal?  CtlPae { get; set; }
        public decimal?  CtlAltura { get; set; }
        public string  CtlGliSinal { get; set; }
        public string  CtlObsSh { get; set; }
        public int?  CtlCdgSerie { get; set; }
        public int?  CtlCdgNum { get; set; }
        public string  CtlIndAss { get; set; }
        public decimal?  CtlDis { get; set; }
        public decimal?  CtlSis { get; set; }
        public string  CtlConverPressao { get; set; }
        public string  CtlConverPeso { get; set; }
        public string  CtlUtc { get; set; }
        public string  CtlIndVerao { get; set; }
        public string  CtlMotivoDel { get; set; }
        public decimal?  CtlCirAbdominal { get; set; }
        /// <summary>
        /// CtlImc is stored as given, and the class does not compute it from CtlPeso or CtlAltura.
        /// </summary>
        public decimal?  CtlImc { get; set; }
        public decimal?  CtlPc { get; set; }
        public int?  CtlPosAltResCod { get; set; }
    }
}
