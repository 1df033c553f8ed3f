namespace Smart.Domain.Entities;

/// <summary>
/// Properties keep the DSC_, ATR_ and FMT_ column names as they stand; ATR_NUM is the only nullable
/// integer, the rest are strings.
/// </summary>
public class iLink
{
    public string DSC_COD { get; set; }
    public string DSC_NOM { get; set; }
    public int? ATR_NUM { get; set; }
    public string ATR_DESC { get; set; }
    public string FMT_TIPO { get; set; }
    public string FMT_DESC { get; set; }
}
