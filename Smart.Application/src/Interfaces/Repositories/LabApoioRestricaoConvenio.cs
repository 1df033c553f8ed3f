/*
 * One restriction row held as flat Res* fields. The numeric fields are nullable long or decimal,
 * so an absent limit stays null rather than 0, and the strings have no initializer, so they also
 * start null. Nothing here checks how fields relate to each other.
 */
namespace Smart.Application.Interfaces.Repositories
{
    public class LabApoioRestricaoConvenio
    {
        public string ResCobre { get; set; }
        public string ResAutoPrev { get; set; }
        /// <summary>
        /// ResQtdeLimDia and ResQtdeLimInt are separate nullable limits; either may be set alone.
        /// </summary>
        public long? ResQtdeLimDia { get; set; }
        public long? ResQtdeLimInt { get; set; }
        public string ResSmkCod { get; set; }
        public string ResPlnCod { get; set; }
        public long? ResPsvCod { get; set; }
        public long? ResIntervalo { get; set; }
        public string ResObs { get; set; }
        public string ResCtfCod { get; set; }
        public decimal? ResValorMin { get; set; }
        public string ResUmoSigla { get; set; }
        public string ResSenhaAutoPrev { get; set; }
        public string ResCobreBloq { get; set; }
        public string ResStrSolic { get; set; }
        public string ResIndExigeAux { get; set; }
        public string ResSmkTipoAlter { get; set; }
        public string ResSmkCodAlter { get; set; }
        /// <summary>
        /// ResIdMin and ResIdMax are independent; this class does not enforce min ≤ max.
        /// </summary>
        public long? ResIdMin { get; set; }
        public long? ResIdMax { get; set; }
        public string ResAtend { get; set; }
        public string ResStrCateg { get; set; }
        public long? ResTempoAutoriz { get; set; }
        public long? ResIntervaloQt { get; set; }
        public long? ResSeq { get; set; }
        public long? ResDceId { get; set; }
        public long? ResTipo { get; set; }
    }
}
