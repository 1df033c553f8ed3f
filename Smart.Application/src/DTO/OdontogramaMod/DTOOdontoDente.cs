/*
 * Holds one tooth's state for an OdontoCod: codes, an Ausente flag, a nullable situation code and
 * six per-face situation strings.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoDente
    {
        public int OdontoCod { get; set; }
        public int DenteCod { get; set; }
        public int? SmkCod { get; set; }
        public bool Ausente { get; set; }
        public int? SituacaoDente { get; set; }
        public string SituacaoL { get; set; }
        public string SituacaoR { get; set; }
        public string SituacaoT { get; set; }
        public string SituacaoB { get; set; }
        public string SituacaoC { get; set; }
        public string SituacaoF { get; set; }
    }
}
