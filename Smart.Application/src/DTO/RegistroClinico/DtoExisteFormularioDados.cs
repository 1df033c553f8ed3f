/*
 * Two parallel result sets: existe, rclDthr, psv and status, and the same four with a Psv suffix.
 * The DateTimes are non-nullable, so check the flags before trusting them.
 */
namespace Smart.Application.DTO.RegistroClinico;

public class DtoExisteFormularioDados
{
    public bool     existe      { get; set; }
    public DateTime rclDthr     { get; set; }
    public int      psv         { get; set; }
    public string   status      { get; set; }
    public bool     existePsv   { get; set; }
    public DateTime rclDthrPsv  { get; set; }
    public int      psvPsv      { get; set; }
    public string   statusPsv   { get; set; }
}
