/*
 * DTOOdontoPlano is one wide record for a plan item that merges plan dates and status, location
 * codes at several levels, Smk procedure data, order-of-service and payment fields, and nested
 * procedure, clinical-record, Psv and Rcl objects. OdontoPlanoRclDto links an Id to a PlanoCod.
 * Neither type holds logic, so any consistency between overlapping fields is left to the code that
 * fills them.
 */
using Smart.Application.DTO.RCL;
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    public  class DTOOdontoPlano
    {
        /// <summary>
        /// Non-nullable, so an unset plan reads as 0 and PlanoDthr reads as DateTime.MinValue.
        /// </summary>
        public int PlanoCod { get; set; }
        public DateTime PlanoDthr { get; set; }
        public DateTime? PlanoDthrInicioExecucao { get; set; }
        public DateTime? PlanoDthrExecucao { get; set; }
        public string PlanoStatus { get; set; }
        public int OdontoCod { get; set; }
        public int PsvCod { get; set; }
        public string PsvNome { get; set; }
        /// <summary>
        /// The Dente, Raiz, Arcada, Hemiarco and Sextante codes are all nullable, so a plan may
        /// fill any subset of them.
        /// </summary>
        public int? DenteCod { get; set; }
        public int? RaizSu { get; set; }
        public int? ArcadaCod { get; set; }
        public int? HemiarcoCod { get; set; }
        public int? SextanteCod { get; set; }
        public int? OdontoRaizCod { get; set; }
        public int? OdontoArcadaCod { get; set; }
        public int? OdontoHemiarcoCod { get; set; }
        public int? OdontoSextanteCod { get; set; }
        public string OdontoLocalTexto { get; set; }
        public string OdontoSetor { get; set; }
        public string Local { get; set; }
        public string Grupo { get; set; }
        public int OgpCod {  get; set; }
        public string SmkTipo { get; set; }
        public string SmkCod { get; set; }
        /// <summary>
        /// The only decimal value here; ProcValor and PlanoCustoProcedimento below are strings and
        /// need parsing before they can be compared with it.
        /// </summary>
        public decimal SmkValor { get; set; }
        public string SmkRot { get; set; }
        public string SmkNome { get; set; }
        public string SmkLd {  get; set; }
        public int?  OrpNum { get; set; }
        public string OrpStatus { get; set; }
        public int? IopNum { get; set; }
        public int? OsmSerie { get; set; }
        public int? OsmNum { get; set; }
        public int?  SmmNum { get; set; }
        public DateTime? RclDthr { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// A nullable bool, while PlanoProcedimentoExterno below is a string; nothing keeps the two
        /// in sync.
        /// </summary>
        public bool? ProcedimentoExterno { get; set; }
        public string  iconeProcedimento { get; set; }
        public string OrpPgtCodStatus { get; set; }
        public string RclSigiloso { get; set; }
        public string RclBloqueio { get; set; }
        /// <summary>
        /// A plain int, so it reads as 0 when no value is supplied.
        /// </summary>
        public int RclMed { get; set; }
        public int? HspNum { get; set;}
        public int? OdontoLocalCod { get; set; }
        public string SincronizadoSigop { get; set; }
        public string StatusPagamento { get; set; }
        public string Executavel { get; set; }

        public string SincronizadoOrpPagamento { get; set; }

        public string facesProcedimento { get; set; }
        /// <summary>
        /// A list of DTORegistroClinico that is null until assigned; Rcl below is a separate single
        /// DTORcl.
        /// </summary>
        public List<DTORegistroClinico> registrosClinicos { get; set; }
        public string PlanoDescr { get; set; }
        public string OdontoStatus { get; set; }
        public int? ProcCod { get; set; }
        public int? RaizCod { get; set; }
        public string Outros { get; set; }
        public string OutrosTexto { get; set; }
        public string OrcamentoPlano { get; set; }
        public int? ProcDocCod { get; set; }
        public string ProcDocDescr { get; set; }
        public string ProcDescricao { get; set; }
        public string ProcTipoDescr { get; set; }
        public string ProcValor { get; set; }
        public string Atividade { get; set; }
        public int? EspecialidadeCod { get; set; }
        public int? AreaId { get; set; }
        public string TUSS { get; set; }
        public int? EspecialidadeId { get; set; }
        public string DentesFace { get; set; }
        /// <summary>
        /// Non-nullable, unlike DenteCod and the Plano dente codes, so it reads as 0 when unset.
        /// </summary>
        public int OdontoDenteCod { get; set; }
        /// <summary>
        /// Several Plano-prefixed fields repeat earlier ones, such as PlanoArcadaCod next to
        /// ArcadaCod; the class keeps no link between them, so a mapper must fill whichever one the
        /// consumer reads.
        /// </summary>
        public int? PlanoOdontogramaCod { get; set; }
        public int? PlanoPac { get; set; }
        public int? PlanoDenteSuCod { get; set; }
        public int? PlanoDenteSiCod { get; set; }
        /// <summary>
        /// Nested procedure detail that is null unless set, so reading its members needs a null
        /// check.
        /// </summary>
        public DTOOdontoProcedimento Procedimento { get; set; }
        public string Odonto { get; set; }
        public DateTime? PlanoDataAbertura { get; set; }
        public int? PlanoArcadaCod { get; set; }
        public int? PlanoHemiarcoCod { get; set; }
        public int? PlanoSextanteCod { get; set; }
        public DateTime? PlanoDataEvolucao { get; set; }
        public string PlanoQuantidade { get; set; }
        public string PlanoOutro { get; set; }
        public string PlanoDescricao { get; set; }
        public string PlanoProcedimentoExterno { get; set; }
        public DateTime? PlanoDataConversao { get; set; }
        public string PlanoConvertido { get; set; }
        public string PlanoOrtodontico { get; set; }
        public string PlanoCustoProcedimento { get; set; }
        public string PlanoOperadorLan { get; set; }
        public string PlanoOperadorAlt { get; set; }
        public DateTime? PlanoDthrLan { get; set; }
        public DateTime? PlanoDthrAlt { get; set; }
        public string Usuario { get; set; }
        public int? PlanoProcedimentoCod { get; set; }
        /// <summary>
        /// Psv and Rcl are nested objects kept apart from PsvCod, PsvNome and RclMed, and nothing
        /// here keeps them in step.
        /// </summary>
        public DTOPsv Psv { get; set; }
        public DTORcl Rcl { get; set; }
    }

    /// <summary>
    /// Pairs an Id with a PlanoCod; both are plain ints that read as 0 when unset.
    /// </summary>
    public class OdontoPlanoRclDto
    {
        public int Id { get; set; }
        public int PlanoCod { get; set; }
    }
}
