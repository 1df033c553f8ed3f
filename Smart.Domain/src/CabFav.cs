/*
 * Pairs an int CabFPsvCod with a string CabFCabNome, which has the same type as Cab.CabNome.
 */
namespace Smart.Domain.Entities
{
    public class CabFav
    {
        public int CabFPsvCod { get; set; }
        public string CabFCabNome { get; set; }
    }
}
