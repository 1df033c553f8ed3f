/*
 * Flattens one descriptor attribute into a single row, with its DicN levels, type, unit, formats,
 * order, limits and validation settings.
 */
namespace Smart.Application.DTO.ControleSinaisVitais
{
    public class DtoAtrDicDscControleSinaisVitais
    {
        public int DscCod { get; set; }
        public string DscRot { get; set; }
        public int? DicN1 { get; set; }
        public int? DicN2 { get; set; }
        public int? DicN3 { get; set; }
        public int AtrNum { get; set; }
        public string AtrRot { get; set; }
        public string AtrTipo { get; set; }
        public string AtrUnid { get; set; }
        public string AtrForm { get; set; }
        public string AtrRtxt { get; set; }
        public int? AtrOrdem { get; set; }
        /// <summary>
        /// AtrCmin and AtrCmax are nullable doubles, while AtrVlAbsurdoMin and AtrVlAbsurdoMax are
        /// nullable decimals. Each bound can be absent on its own, and the two pairs cannot be
        /// compared without a cast.
        /// </summary>
        public double? AtrCmin { get; set; }
        public double? AtrCmax { get; set; }
        public string AtrDel { get; set; }
        public string AtrValidMsg { get; set; }
        public string AtrValidFormula { get; set; }
        public string AtrCabRes { get; set; }
        public decimal? AtrVlAbsurdoMax { get; set; }
        public decimal? AtrVlAbsurdoMin { get; set; }
        public string AtrValidTipoRes { get; set; }
        public string AtrFormtab { get; set; }
        public string AtrComb { get; set; }
        /// <summary>
        /// CodDsc is a string and CodAtr an int, kept next to the int DscCod and AtrNum above, so
        /// both sets of fields exist on the same row.
        /// </summary>
        public string CodDsc { get; set; }
        public string Nome { get; set; }
        public int CodAtr { get; set; }
        public string Descricao { get; set; }
        public string TipoFormato { get; set; }
        public string DescFormato { get; set; }
    }
}
