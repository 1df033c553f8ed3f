/*
 * Holds one record as get/set properties. QlfDsc, QlfAtr and QlfRot are non-nullable, and QlfRot
 * starts as null! until assigned. Every other member is nullable.
 */
namespace Smart.Domain.Entities;

public partial class Qlf
{
    public int QlfDsc { get; set; }

    /// <summary>
    /// QlfAtr is a short, so it holds only -32768 to 32767, while QlfDsc is an int.
    /// </summary>
    public short QlfAtr { get; set; }

    public string QlfRot { get; set; } = null!;

    public short? QlfSeq { get; set; }

    public string? QlfDel { get; set; }

    public string? QlfSaudedCod { get; set; }

    public string? QlfTxt { get; set; }

    public string? QlfConclusao { get; set; }

    public int? QlfOcupDscCarta { get; set; }

    public int? QlfOcupOrdem { get; set; }

    public string? QlfOcupDscCartaEsp { get; set; }

    public string? QlfStimedCod { get; set; }

    public string? QlfTapCod { get; set; }

    public string? QlfRndsCod { get; set; }

    public string? QlfGerarEsocial { get; set; }

    public string? QlfCritico { get; set; }
}
