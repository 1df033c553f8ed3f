/*
 * Input for creating a patient alert; the patient register is a required int, while HspNum may be
 * null.
 */
namespace Smart.Application.DTO.Alerta
{
    public class DTOAlertaCriar
    {
        public int PacReg { get; set; }
        public int? HspNum { get; set; }
        public string TapCod { get; set; }
        public string PatCod { get; set; }
        public string Gravidade { get; set; }
        public string Reacao { get; set; }
        public string Origem { get; set; }
        public string Observacao { get; set; }
    }
}
