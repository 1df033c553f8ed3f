/*
 * Holds one Bmo record of strings plus a non-nullable decimal BmoOrdem, which reads 0 until it is
 * assigned.
 */
namespace Smart.Domain.Entities
{
    public class Bmo
    {
        public string BmoCod { get; set; }
        public string BmoNome { get; set; }
        public string BmoAbrev { get; set; }
        public decimal BmoOrdem { get; set; }
        public string BmoStatus { get; set; }
        public string BmoNomeAssin { get; set; }
    }
}
