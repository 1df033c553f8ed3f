/*
 * Holds one Atr record as auto-properties with no validation, mixing double, float and decimal
 * numeric fields. AtrDsc, AtrNum and AtrOrdem are the only non-nullable value members, and they
 * default to 0. AtrCod and AtrDescr are non-nullable strings that are left null on a new instance.
 */
namespace Smart.Domain.Entities
{
    public class Atr
    {
        /// <summary>
        /// AtrDsc is an int and AtrNum is a short, the same types as App.AppDscCod and
        /// App.AppAtrNum (nullable there), so values compare without widening.
        /// </summary>
        public int AtrDsc { get; set; }
        public short AtrNum { get; set; }
        public string? AtrRot { get; set; }
        public string? AtrTipo { get; set; }
        public string? AtrUnid { get; set; }
        public string? AtrForm { get; set; }
        /// <summary>
        /// Nothing requires AtrCmin to be below AtrCmax, and the same holds for AtrVlAbsurdoMin and
        /// AtrVlAbsurdoMax.
        /// </summary>
        public double? AtrCmin { get; set; }
        public double? AtrCmax { get; set; }
        public string? AtrCmod { get; set; }
        public string? AtrMet { get; set; }
        public string? AtrVisib { get; set; }
        public string? AtrRtxt { get; set; }
        public string? AtrRtab { get; set; }
        public string? AtrCabRes { get; set; }
        public string? AtrDel { get; set; }
        public string? AtrComb { get; set; }
        public string? AtrEquip { get; set; }
        /// <summary>
        /// A float keeps about 7 significant digits, so copying it into the double or decimal
        /// fields can carry rounding: 0.1f read as a double is 0.100000001490116.
        /// </summary>
        public float? AtrRnum { get; set; }
        public float? AtrRform { get; set; }
        public int? AtrSaudedTam { get; set; }
        public string? AtrFormtab { get; set; }
        public int? AtrMetCod { get; set; }
        public string? AtrObrig { get; set; }
        public string? AtrObsDefault { get; set; }
        public string? AtrConclusao { get; set; }
        public string? AtrQlfSeparador { get; set; }
        public string? AtrQlfOrdem { get; set; }
        public string? AtrValidTipoRes { get; set; }
        public decimal? AtrVlAbsurdoMin { get; set; }
        public decimal? AtrVlAbsurdoMax { get; set; }
        public string? AtrValidFormula { get; set; }
        public string? AtrValidMsg { get; set; }
        public string? AtrIndFiltrar { get; set; }
        public short? AtrFiltrarAtr { get; set; }
        public string? AtrIndVdf { get; set; }
        public string? AtrFtRhpExibirRes { get; set; }
        public string? AtrIndCexExame { get; set; }
        /// <summary>
        /// AtrOrdem is a non-nullable int, so members that were never assigned all read 0 and sort
        /// together.
        /// </summary>
        public int AtrOrdem { get; set; }
        public string? AtrLinkTiss { get; set; }
        public string? AtrTooltip { get; set; }
        public string? AtrDescrNefrodata { get; set; }
        public decimal? AtrLibAutoDeltaCheck { get; set; }
        public short? AtrRtfNextAtr { get; set; }
        public string? AtrBunCod { get; set; }
        public string? AtrIndVlrResult { get; set; }
        public int? AtrRelacAtrNum { get; set; }
        public string? AtrDescrNefrosys { get; set; }
        public string? AtrLeucoRedigita { get; set; }
        public string? AtrFormulaLonga { get; set; }
        public string? AtrExpRnds { get; set; }
        public string? AtrTdmCod { get; set; }
        public string? AtrUtc { get; set; }
        public string? AtrIndVerao { get; set; }
        public string? AtrRndsIntegr { get; set; }
        public short? AtrNumObrigatorio { get; set; }
        public string? AtrApiIntegr { get; set; }
        public string? AtrApiDePara { get; set; }
        public string AtrCod { get; set; }
        public string AtrDescr { get; set; }
    }
}
