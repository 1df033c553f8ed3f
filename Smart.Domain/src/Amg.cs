/*
 * Holds one patient schedule block as settable properties with no logic; AmgPac, AmgDthrIni and
 * AmgExt are its only non-nullable fields.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Patient schedule block (table amg).
/// </summary>
public partial class Amg
{
    public int AmgPac { get; set; }

    public DateTime AmgDthrIni { get; set; }

    /// <summary>
    /// AmgExt is an int here, while Agm's AgmExt is a string, so values move between the two only
    /// through a conversion.
    /// </summary>
    public int AmgExt { get; set; }

    public DateTime? AmgBloqDthr { get; set; }

    public DateTime? AmgConfirmDthr { get; set; }

    public string? AmgConfirmMoc { get; set; }

    public string? AmgConfirmObs { get; set; }

    public string? AmgConfirmStat { get; set; }

    public string? AmgConfirmUsr { get; set; }

    public DateTime? AmgDthr { get; set; }

    /// <summary>
    /// AmgDthrCanc, AmgDthrFim and the other date-times after AmgDthrIni are nullable, so unset
    /// ones read as null rather than DateTime.MinValue.
    /// </summary>
    public DateTime? AmgDthrCanc { get; set; }

    public DateTime? AmgDthrFim { get; set; }

    public DateTime? AmgEmailDthr { get; set; }

    public string? AmgEmailUsrLogin { get; set; }

    public string? AmgLocCod { get; set; }

    public string? AmgMotCodCanc { get; set; }

    public string? AmgMotTipoCanc { get; set; }

    public string? AmgObs { get; set; }

    public string? AmgObsCanc { get; set; }

    public int? AmgOsmNum { get; set; }

    public short? AmgOsmSerie { get; set; }

    public int? AmgPsvBloq { get; set; }

    public int? AmgSmmNum { get; set; }

    public string? AmgStatus { get; set; }

    public short? AmgTrpNum { get; set; }

    public string? AmgUsrLogin { get; set; }

    public string? AmgUsrLoginCanc { get; set; }
}
