/*
 * Holds eight values, all non-nullable: the strings are null until assigned, GcoPacReg and
 * GcoPsvCod start at 0, and GcoDthr starts at DateTime.MinValue.
 */
namespace Smart.Domain.Entities
{
    public partial class Gco
    {
        public string GcoStrCod { get; set; } = null!;
        public string GcoCnvCod { get; set; } = null!;
        public int GcoPacReg { get; set; }
        public int GcoPsvCod { get; set; }
        public string GcoCtfTipo { get; set; } = null!;
        public string GcoCtfCod { get; set; } = null!;
        public string GcoEspCod { get; set; } = null!;
        public System.DateTime GcoDthr { get; set; }
    }
}
