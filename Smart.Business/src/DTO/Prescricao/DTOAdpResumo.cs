/*
 * Flat summary of an Adp item in which every member is optional, so partly filled rows can be
 * carried.
 */
namespace Smart.Business.DTO.Prescricao;

public class DTOAdpResumo
{
    public string? AdpTipo { get; set; }
    public string? AdpCod { get; set; }
    public string? AdpNome { get; set; }
    public string? AdpCont { get; set; }
    public string? AdpCidCod { get; set; }
    public string? AdpAbrev { get; set; }

    public string? AdpNomeExtendido { get; set; }
    public string? AdpTipoPsc { get; set; }
    public string? Tipo { get; set; }
    /// <summary>
    /// This is the only numeric member and is a short, so its range is -32768 to 32767.
    /// </summary>
    public short? AdpIdxN1 { get; set; }
    public string? AdpBusCod { get; set; }

}
