/*
 * Result of a lookup for an existing Rcl form: two flags that start false, plus nullable record
 * fields that stay null unless set.
 */
namespace Smart.Application.DTO.RegistroClinico;

public class DTOFichaClinicaExistente
{
    public bool FichaAbertaComOs { get; set; } = false;
    public bool FichaFechadaNaJanela { get; set; } = false;
    public DateTime? RclDthr { get; set; }
    public string? RclCod { get; set; }
    public int? RclMed { get; set; }
    public int? RclOsmSerie { get; set; }
    public int? RclOsm { get; set; }
    public int? RclSmm { get; set; }
}
