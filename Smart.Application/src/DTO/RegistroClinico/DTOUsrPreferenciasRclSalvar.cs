/*
 * Save request for one UsrLogin with three independent bool switches, each false unless sent.
 */
namespace Smart.Application.DTO.RegistroClinico;

public class DTOUsrPreferenciasRclSalvar
{
    public string UsrLogin { get; set; }
    public bool LiberarLaudo { get; set; }
    public bool BloquearLaudo { get; set; }
    public bool CertificarLaudo { get; set; }
}
