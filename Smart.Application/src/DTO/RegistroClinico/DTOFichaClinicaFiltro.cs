/*
 * Date range filter, with HspNum defaulting to 0 and QuebraPorHsp to false.
 */
namespace Smart.Application.DTO.RegistroClinico;

public class DTOFichaClinicaFiltro
{
    public DateTime DtIni { get; set; }
    public DateTime DtFim { get; set; }
    public short HspNum { get; set; } = 0;
    public bool QuebraPorHsp { get; set; } = false;
}
