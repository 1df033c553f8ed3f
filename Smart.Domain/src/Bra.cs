/*
 * Holds one Bra record made of two string fields and a non-nullable int BraTraId that defaults to
 * 0.
 */
namespace Smart.Domain.Entities
{
    public class Bra
    {
        public string BraBulMed { get; set; }
        public int BraTraId { get; set; }
        public string BraObs { get; set; }
    }
}
