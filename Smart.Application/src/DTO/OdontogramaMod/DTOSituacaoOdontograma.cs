/*
 * Situation code, name and type, plus a boolean Ausente flag that defaults to false.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOSituacaoOdontograma
    {
        public int SituacaoCod { get; set; }
        public string SituacaoNome { get; set; }
        public string SituacaoTipo { get; set; }
        public bool Ausente { get; set; }
    }
}
