/*
 * Saves three boolean preferences for one UsrLogin, and each flag defaults to false when omitted.
 */
namespace Smart.Business.DTO.RegistroClinico
{
    public class DTOUsrPreferenciasRclSalvar
    {
        public string UsrLogin { get; set; } = null!;
        public bool LiberarLaudo { get; set; }
        public bool BloquearLaudo { get; set; }
        public bool CertificarLaudo { get; set; }
    }
}
