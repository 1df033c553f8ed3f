/*
 * Holds one record of two string key parts and two shorts, followed by many mostly optional
 * strings. Dose, quantity and unit fields are all text, except LmedDiluenteQt and the two int dose
 * bounds. The class has no behaviour, so every constraint between fields lies outside it.
 */
namespace Smart.Domain.Entities;

public class Lmed
{
    public string LmedAdpTipo { get; set; } = null!;

    public string LmedAdpCod { get; set; } = null!;

    public short LmedNum { get; set; }

    public short LmedAsc { get; set; }

    public string LmedTipo { get; set; } = null!;

    public string LmedCod { get; set; } = null!;

    public string? LmedDose { get; set; }

    public string? LmedUnid { get; set; }

    public string? LmedUso { get; set; }

    public string? LmedVia { get; set; }

    public string? LmedQtd { get; set; }

    public string? LmedUnidqt { get; set; }

    public short? LmedOrdem { get; set; }

    public string? LmedDescr { get; set; }

    public string? LmedCalendario { get; set; }

    public string? LmedTxt { get; set; }

    public string? LmedTxtPrescr { get; set; }

    public string? LmedBmoCod { get; set; }

    public string? LmedBulDiluente { get; set; }

    /// <summary>
    /// Unlike LmedDose and LmedQtd, which are strings, this is a nullable decimal, so it is the
    /// only one of these open to arithmetic without parsing.
    /// </summary>
    public decimal? LmedDiluenteQt { get; set; }

    public string LmedIncluir { get; set; } = null!;

    public string? LmedDescrExtendida { get; set; }

    public string? LmedBulGenerico { get; set; }

    public string LmedConvenio { get; set; } = null!;

    public string LmedCnvModo { get; set; } = null!;

    public string? LmedTapCod { get; set; }

    /// <summary>
    /// LmedDoseMin and LmedDoseMax are plain ints that nothing here relates to each other; both
    /// read 0 until assigned.
    /// </summary>
    public int LmedDoseMin { get; set; }

    public int LmedDoseMax { get; set; }

    public string? LmedTp { get; set; }
    /// <summary>
    /// LmedMat and LmedAprq are non-nullable strings without an initializer, so they hold null
    /// until assigned.
    /// </summary>
    public string LmedMat { get; set; }
    public string LmedAprq { get; set; }
}
