/*
 * Holds a wide set of values as plain auto-properties with no logic, so it enforces no link
 * between fields. Nine members are non-nullable, all within the first group ending at
 * GihStrCodExec, and every other member accepts null, so an unset optional value reads as null
 * rather than 0 or an empty string.
 */
namespace Smart.Domain.Entities
{
    public partial class Gih
    {
        public int GihPacReg { get; set; }
        /// <summary>
        /// Short, so it holds at most 32767; assigning a larger int needs an explicit cast, which
        /// in an unchecked context wraps, e.g. 40000 becomes -25536.
        /// </summary>
        public short GihHspNum { get; set; }
        public System.DateTime GihDthrIni { get; set; }
        public System.DateTime GihDthrFim { get; set; }
        /// <summary>
        /// Stored on its own as a decimal, not computed from GihDthrIni and GihDthrFim, so changing
        /// either date leaves this value as it was; fractions such as 1.5 are kept.
        /// </summary>
        public decimal GihDias { get; set; }
        public string? GihSenha { get; set; }
        public string? GihCnvCod { get; set; }
        public string? GihNumero { get; set; }
        public System.DateTime? GihDthrLib { get; set; }
        public string? GihAtendente { get; set; }
        /// <summary>
        /// GihSmkTipo and GihSmkCod use null! and stay null on a new instance until both are
        /// assigned.
        /// </summary>
        public string GihSmkTipo { get; set; } = null!;
        public string GihSmkCod { get; set; } = null!;
        public decimal? GihQtde { get; set; }
        public string GihUsrLoginLanc { get; set; } = null!;
        public System.DateTime? GihDthrLanc { get; set; }
        public string? GihUsrLoginAlter { get; set; }
        public System.DateTime? GihDthrAlter { get; set; }
        public string GihStrCodExec { get; set; } = null!;
        public string? GihCpfAuditor { get; set; }
        public int? GihPsvCod { get; set; }
        /// <summary>
        /// Same string type as GihSmkTipo and GihSmkCod but nullable; nothing here falls back to
        /// that pair when these are null.
        /// </summary>
        public string? GihSmkTipoCobra { get; set; }
        public string? GihSmkCodCobra { get; set; }
        public string? GihObs { get; set; }
        public int? GihPsvSolic { get; set; }
        public short? GihHspNumAut { get; set; }
        public string? GihCidTip { get; set; }
        public string? GihCidCod { get; set; }
        public int? GihCapNum { get; set; }
        public int? GihQtdeSolic { get; set; }
        /// <summary>
        /// Decimal? price values such as this and GihPrecoFatura are independent: the class
        /// multiplies nothing, so a total such as 3 units at 2.50 is not stored unless assigned.
        /// </summary>
        public decimal? GihValorUnit { get; set; }
        public string? GihPreCcv { get; set; }
        public string? GihTabCod { get; set; }
        public string? GihFabricante { get; set; }
        public string? GihCleCod { get; set; }
        public string? GihTipoDoenca { get; set; }
        public int? GihTempoDoenca { get; set; }
        public string? GihEscalaDoenca { get; set; }
        public int? GihNumProrrog { get; set; }
        public string? GihTissGuiaPrincipal { get; set; }
        public int? GihSapCod { get; set; }
        public System.DateTime? GihDthrSolic { get; set; }
        public string? GihEdlCod { get; set; }
        public int? GihCopSerie { get; set; }
        public int? GihCopNum { get; set; }
        public decimal? GihPrecoFatura { get; set; }
        public decimal? GihPrecoNf { get; set; }
        public decimal? GihPrecoBoleto { get; set; }
        public string? GihOpmeTpPreco { get; set; }
        public decimal? GihOpmeTaxaComerc { get; set; }
        public decimal? GihOpmeDescBoleto { get; set; }
        public string? GihIndMudanca { get; set; }
        public string? GihAutStatus { get; set; }
        public string? GihNumAux { get; set; }
        public string? GihPaiSmkTipo { get; set; }
        public string? GihPaiSmkCod { get; set; }
        public string? GihEsquemaAdpTipo { get; set; }
        public string? GihEsquemaAdpCod { get; set; }
        public int? GihSmaSerie { get; set; }
        public int? GihSmaNum { get; set; }
        public int? GihMatCod { get; set; }
        public string? GihDescExtra { get; set; }
        public int? GihQtdeRealiz { get; set; }
        /// <summary>
        /// Short?, like GihHspNumAut and GihTrpNum, so values stay within -32768 to 32767 and null
        /// is allowed.
        /// </summary>
        public short? GihOsmSerie { get; set; }
        public int? GihOsmNum { get; set; }
        public int? GihSmmNum { get; set; }
        public string? GihJustific { get; set; }
        public int? GihPrazoAutoriz { get; set; }
        public System.DateTime? GihDthrValid { get; set; }
        public System.DateTime? GihDthrValidOpme { get; set; }
        /// <summary>
        /// GihId and GihGihId are both int?, so either can be null; nothing here requires them to
        /// differ.
        /// </summary>
        public int? GihId { get; set; }
        public int? GihGihId { get; set; }
        public System.DateTime? GihDthrLibOpme { get; set; }
        /// <summary>
        /// Dose and unit are separate members, as are the calculated pair further down; changing
        /// GihMedDose does not update GihMedDoseCalc or either unit code.
        /// </summary>
        public decimal? GihMedDose { get; set; }
        public string? GihMedUnmCod { get; set; }
        public string? GihMatIndPacote { get; set; }
        public string? GihCleCodEscolha { get; set; }
        public string? GihIndLimpar { get; set; }
        public string? GihIndAcatado { get; set; }
        public string? GihIndGuiaSpsadt { get; set; }
        public int? GihCaqId { get; set; }
        public string? GihMedBviCod { get; set; }
        public decimal? GihMedDoseCalc { get; set; }
        public string? GihMedUnmCodCalc { get; set; }
        public string? GihTissGuiaOperadora { get; set; }
        public int? GihMedQFreq { get; set; }
        public int? GihCapNumPai { get; set; }
        public System.DateTime? GihDthrMarc { get; set; }
        public int? GihIpasgoAto { get; set; }
        public System.DateTime? GihIpasgoDthrIni { get; set; }
        public System.DateTime? GihIpasgoDthrFim { get; set; }
        public string? GihSusMetContraceptivo { get; set; }
        public string? GihSusMetContraceptivo2 { get; set; }
        public int? GihDceId { get; set; }
        public string? GihDceMsg { get; set; }
        public string? GihIsencao { get; set; }
        public short? GihTrpNum { get; set; }
        public string? GihFechamento { get; set; }
        public string? GihSmkIndMed { get; set; }
        public string? GihDiasAplicacao { get; set; }
        public string? GihGerintProtOrigem { get; set; }
        public string? GihGerintInternPropria { get; set; }
        public string? GihGerintTipoLeito { get; set; }
        public string? GihNumeroCerih { get; set; }
        public short? GihAgmGSerie { get; set; }
        public int? GihAgmGNum { get; set; }
        public string? GihErro { get; set; }
    }
}
