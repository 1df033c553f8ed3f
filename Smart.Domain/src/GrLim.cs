/*
 * Holds an int and two strings that stay null until assigned despite being non-nullable.
 */
namespace Smart.Domain.Entities
{
    public partial class GrLim
    {
        public string GrLimStrCod { get; set; } = null!;
        public int GrLimQtde { get; set; }
        public string GrLimObs { get; set; } = null!;
    }
}
