/*
 * Holds values as plain auto-properties; GlfNum, GlfTipo, GlfMogCod, GlfDthrReg and GlfUsrLoginReg
 * are non-nullable, and every other member accepts null.
 */
namespace Smart.Domain.Entities
{
    public partial class Glf
    {
        /// <summary>
        /// Num da glosa
        /// </summary>
        public decimal GlfNum { get; set; }
        public string GlfTipo { get; set; } = null!;
        /// <summary>
        /// GlfMogCod always has a value, 0 if unset, while GlfMogCod2 and GlfMogCod3 can be null.
        /// </summary>
        public int GlfMogCod { get; set; }
        public System.DateTime GlfDthrReg { get; set; }
        /// <summary>
        /// Short?, so the value fits -32768 to 32767; GlfHspNum and GlfFatSerie share this type.
        /// </summary>
        public short? GlfOsmSerie { get; set; }
        public int? GlfOsmNum { get; set; }
        /// <summary>
        /// Decimal? while GlfOsmNum is int?, so moving this value into an int needs a cast that
        /// truncates, e.g. 12.7 becomes 12.
        /// </summary>
        public decimal? GlfSmmNum { get; set; }
        public string? GlfNfsSerie { get; set; }
        public int? GlfNfsNum { get; set; }
        public string? GlfNfsTipo { get; set; }
        public string? GlfIndDev { get; set; }
        public int? GlfNdeMnsSerie { get; set; }
        public int? GlfNdeMnsNum { get; set; }
        public System.DateTime? GlfDthrSol { get; set; }
        public int? GlfMogCod2 { get; set; }
        public int? GlfMogCod3 { get; set; }
        public int? GlfMnsSerie { get; set; }
        public int? GlfMnsNum { get; set; }
        /// <summary>
        /// GlfQtdItem and GlfVlrItem are stored separately; nothing here multiplies them, so 2 and
        /// 10 yield no stored 20.
        /// </summary>
        public decimal? GlfQtdItem { get; set; }
        public decimal? GlfVlrItem { get; set; }
        public string GlfUsrLoginReg { get; set; } = null!;
        public string? GlfUsrLoginSol { get; set; }
        public short? GlfFatSerie { get; set; }
        public int? GlfFatNum { get; set; }
        public System.DateTime? GlfDthrPrev { get; set; }
        public string? GlfEscopo { get; set; }
        public short? GlfHspNum { get; set; }
        public int? GlfCthNum { get; set; }
        public int? GlfHspPac { get; set; }
        public string? GlfObs { get; set; }
        public string? GlfJustific { get; set; }
        public string? GlfStrResp { get; set; }
        public string? GlfUsrLoginResp { get; set; }
        public int? GlfExtMnsSerie { get; set; }
        public int? GlfExtMnsNum { get; set; }
        public string? GlfObs2 { get; set; }
    }
}
