/*
 * Holds the settings for turning report RTF into PDF: a record type, optional detail, header and
 * footer texts, and nullable page size and margin values that match the print settings on
 * LaudoContexto.
 */
namespace Smart.LaudoGen.Contracts;

public class LaudoPdfInput
{
    public string TipoRegistro { get; set; } = "";

    public string? RegDetail { get; set; }
    public string? RegCab { get; set; }
    public string? RegRod { get; set; }

    public int? PplId { get; set; }
    public int? PplAltura { get; set; }
    public int? PplLargura { get; set; }
    public int? PplMDir { get; set; }
    public int? PplMEsq { get; set; }
    public int? PplMSup { get; set; }
    public int? PplMInf { get; set; }
    public float? MargemEsquerdaPt { get; set; }
    public float? MargemDireitaPt { get; set; }
    public float? MargemSuperiorPt { get; set; }
    public float? MargemInferiorPt { get; set; }
    public bool PreservarMargensCorpo { get; set; }
}
