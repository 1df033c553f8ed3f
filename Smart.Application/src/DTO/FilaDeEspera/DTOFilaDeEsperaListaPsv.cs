/*
 * Entry with integer PsvCod, three name strings (PsvFilaNome, PsvNome, PsvApel) and an optional
 * decimal PsvCrm.
 */
namespace Smart.Application.DTO.FilaDeEspera
{
    public class DTOFilaDeEsperaListaPsv
    {
        public int PsvCod { get; set; }
        public string PsvFilaNome { get; set; }
        public string PsvNome { get; set; }
        public string PsvApel { get; set; }
        public decimal? PsvCrm { get; set; }
    }
}
