/*
 * Holds one Bpt record in which BptDose is text and BptValor is a nullable decimal, and neither is
 * derived from the other.
 */
namespace Smart.Domain.Entities
{
    public class Bpt
    {
        public string BptBulMed { get; set; }
        public string BptPatCod { get; set; }
        public string BptDose { get; set; }
        public decimal? BptValor { get; set; }
        public string BptBunCod { get; set; }
    }
}
