/*
 * Holds an int, a decimal and two non-nullable strings that stay null until assigned.
 */
namespace Smart.Domain.Entities
{
    public partial class FdiExm
    {
        public int FdiFdlId { get; set; }
        public decimal FdiExmCod { get; set; }
        public string FdiPedInterno { get; set; } = null!;
        public string FdiTapCod { get; set; } = null!;
    }
}
