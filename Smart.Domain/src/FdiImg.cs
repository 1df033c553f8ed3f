/*
 * Holds three non-nullable numeric values, each zero on a new instance.
 */
namespace Smart.Domain.Entities
{
    public partial class FdiImg
    {
        public int FdiImgFdlId { get; set; }
        public decimal FdiImgImgCod { get; set; }
        public int FdiImgPsvCod { get; set; }
    }
}
