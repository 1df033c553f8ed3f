using Smart.Application.DTO.RCL;
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Flat row for one treatment plan item. The nullable location codes let one row point at a
    /// tooth, root, arch, hemi-arch or sextant, so most of them stay null for any given item.
    /// </summary>
    public  class DTOOdontoPlano
    {
        public int PlanoCod { get; set; }
        public DateTime PlanoDthr { get; set; }
        /// <summary>
        /// Null until execution starts. PlanoDthrExecucao likewise stays null until execution ends.
        /// </summary>
        public DateTime? PlanoDthrInicioExecucao { get; set; }
        public DateTime? PlanoDthrExecucao { get; set; }
        public string PlanoStatus { get; set; }
        public int OdontoCod { get; set; }
        public int PsvCod { get; set; }
        public string PsvNome { get; set; }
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
        /// Decimal keeps the value exact, so sums of many items do not drift the way floating point
        /// would.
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
        public bool? ProcedimentoExterno { get; set; }
        public string  iconeProcedimento { get; set; }
        public string OrpPgtCodStatus { get; set; }
        public string RclSigiloso { get; set; }
        public string RclBloqueio { get; set; }
        public int RclMed { get; set; }
        public int? HspNum { get; set;}
        public int? OdontoLocalCod { get; set; }
        public string SincronizadoSigop { get; set; }
        public string StatusPagamento { get; set; }
        public string Executavel { get; set; }

        public string SincronizadoOrpPagamento { get; set; }

        public string facesProcedimento { get; set; }
        /// <summary>
        /// Null unless the caller fills it, so check it before iterating.
        /// </summary>
        public List<DTORegistroClinico> registrosClinicos { get; set; }
    }

    /// <summary>
    /// Link row pairing a clinical record id with a plan item code.
    /// </summary>
    public class OdontoPlanoRclDto
    {
        public int Id { get; set; }
        public int PlanoCod { get; set; }
    }
}
