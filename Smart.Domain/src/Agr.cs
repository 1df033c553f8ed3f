/*
 * Holds one row of string fields plus a single nullable int, AgrMed, as settable properties with
 * no logic.
 */
namespace Smart.Domain.Entities;

public class Agr
{
    /// <summary>
    /// None of the strings has an initializer, so each is null on a new instance until assigned.
    /// </summary>
    public string AgrCod { get; set; }
    public string AgrTipo { get; set; }
    public string AgrNome { get; set; }
    public int? AgrMed { get; set; }
    public string AgrCrtl { get; set; }
    public string AgrDose { get; set; }
    public string AgrVia { get; set; }
    public string AgrFreq { get; set; }
    public string AgrDur { get; set; }
    public string AgrTesq { get; set; }
    public string AgrRat { get; set; }
    public string AgrForma { get; set; }
    public string AgrVelin { get; set; }
    public string AgrDiluente { get; set; }
    public string AgrVolume { get; set; }
}
