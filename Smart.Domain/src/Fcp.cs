/*
 * Holds values as plain auto-properties with no logic. The first five members are non-nullable and
 * every later one accepts null, so an unset instance carries 0, DateTime.MinValue or null in those
 * five.
 */
namespace Smart.Domain.Entities
{
    public partial class Fcp
    {
        public int FcpPacReg { get; set; }
        public int FcpCapNum { get; set; }
        public int FcpNum { get; set; }
        public System.DateTime FcpDthr { get; set; }
        public string FcpUsrLogin { get; set; } = null!;
        /// <summary>
        /// Qst and Apq members come in decimal? pairs sharing a suffix; the class does not tie the
        /// two together, so setting one leaves its partner unchanged, and null stays distinct from
        /// 0.
        /// </summary>
        public decimal? FcpQstCodIg { get; set; }
        public decimal? FcpApqCodIg { get; set; }
        public decimal? FcpQstCodSn { get; set; }
        public decimal? FcpApqCodSn { get; set; }
        public decimal? FcpQstCodSv { get; set; }
        public decimal? FcpApqCodSv { get; set; }
        public decimal? FcpQstCodTv { get; set; }
        public decimal? FcpApqCodTv { get; set; }
        public decimal? FcpQstCodEl { get; set; }
        public decimal? FcpApqCodEl { get; set; }
        public decimal? FcpQstCodSp { get; set; }
        public decimal? FcpApqCodSp { get; set; }
        public decimal? FcpQstCodEm { get; set; }
        public decimal? FcpApqCodEm { get; set; }
        public decimal? FcpQstCodAs { get; set; }
        public decimal? FcpApqCodAs { get; set; }
        /// <summary>
        /// Decimal? values keep fractions, e.g. 2.5 stays 2.5, and null means no value was set,
        /// which differs from 0.
        /// </summary>
        public decimal? FcpNcaValor { get; set; }
        public decimal? FcpNctValor { get; set; }
        public int? FcpOrpNum { get; set; }
        public decimal? FcpQstCodFr { get; set; }
        public decimal? FcpApqCodFr { get; set; }
        public string? FcpHistorico { get; set; }
        public string? FcpTerapia { get; set; }
        public string? FcpContextoSocial { get; set; }
        public string? FcpPrescricao { get; set; }
        public string? FcpDesmameInicio { get; set; }
        public string? FcpDesmameTermino { get; set; }
        public string? FcpDesmameDias { get; set; }
        public string? FcpDesmameRegimo { get; set; }
        public string? FcpDesmameMedico { get; set; }
        public string? FcpDesmameEnfermagem { get; set; }
        public string? FcpDesmameNutricao { get; set; }
        public string? FcpDesmameFisioterapia { get; set; }
        public int? FcpTerapPsvCod { get; set; }
        public string? FcpTempoEstimado { get; set; }
    }
}
