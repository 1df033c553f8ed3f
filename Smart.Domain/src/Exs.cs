/*
 * Holds a flat set of values as public auto-properties, with no constructor, methods or checks, so
 * whatever calling code assigns is stored as is. On a new instance the int, decimal and DateTime
 * members start at 0 or DateTime.MinValue and the nullable ones start at null. The class is
 * partial, so other declarations of it can add members.
 */
namespace Smart.Domain.Entities
{
    public partial class Exs
    {
        public int ExsPexPac { get; set; }
        public System.DateTime ExsPexDthr { get; set; }
        /// <summary>
        /// Decimal rather than int, so it keeps any fractional part it is given; reading it into an
        /// int needs a cast that truncates, for example 7.9 becomes 7.
        /// </summary>
        public decimal ExsExmCod { get; set; }
        public string? ExsObs { get; set; }
        /// <summary>
        /// The null! initializer only silences the nullable warning: a new instance still holds
        /// null here until a value is assigned.
        /// </summary>
        public string ExsStrExec { get; set; } = null!;
        public string? ExsIndLiberado { get; set; }
        public decimal? ExsQtde { get; set; }
        public string? ExsResultado { get; set; }
        public System.DateTime? ExsResultadoDthr { get; set; }
        public string? ExsResultadoUsrLogin { get; set; }
        public System.DateTime? ExsResultadoDthrRealiza { get; set; }
        public string? ExsIndRelatAlta { get; set; }
        public string? ExsObsRelatAlta { get; set; }
        public string? ExsResultadoBlob { get; set; }
        public string? ExsResultadoConclusao { get; set; }
        public string? ExsPedInt { get; set; }
        public int? ExsFrmId { get; set; }
        public string? ExsCodConv { get; set; }
        public int ExsItemId { get; set; }
        public string? ExsIndDestaque { get; set; }
        public string? ExsHorExec { get; set; }
        public string? ExsIndPrt { get; set; }
        public string? ExsIndEditado { get; set; }
        public string? ExsCodAmostra { get; set; }
        public int ExsCodExterno { get; set; }
        public string? ExsTextoJustif { get; set; }
        public string? ExsTapCod { get; set; }
        public string? ExsComent { get; set; }
        public string? ExsIndGerarValor { get; set; }
        public int? ExsMsgIdDenuncia { get; set; }
        public string? ExsStatusDenuncia { get; set; }
        public decimal? ExsValor { get; set; }
        public string? ExsIndSemTabela { get; set; }
        public string? ExsIndUrg { get; set; }
        public int? ExsOrpNum { get; set; }
        public int? ExsItemPai { get; set; }
        public int? ExsNumPai { get; set; }
        public string? ExsJustificativa { get; set; }
        public string? ExsDelLogica { get; set; }
        public string? ExsDelUsrLogin { get; set; }
        public string? ExsDelMotivo { get; set; }
        public System.DateTime? ExsDelDthr { get; set; }
        public string? ExsOrdemProcedSus { get; set; }
        public int? ExsCleRef { get; set; }
        /// <summary>
        /// Non-nullable but without an initializer, so, like ExsTab below, it is null on a new
        /// instance until set.
        /// </summary>
        public string ExsStt { get; set; }
        public string? ExsUnMed { get; set; }
        public string? ExsModRes { get; set; }
        public string? ExsTexPad { get; set; }
        public int ExsQt { get; set; }
        public string? ExsRefTx { get; set; }
        public decimal? ExsRefIni { get; set; }
        public decimal? ExsRefFim { get; set; }
        public int? ExsCodRef { get; set; }
        public string ExsTab { get; set; }
    }
}
