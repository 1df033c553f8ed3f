/*
 * Combines the domain entities OdontoPlano, Iop, Smk, Dente, OdontoDente and OdontoLocal with
 * flattened fields such as codes, description, quantity, unit value and status.
 */
using Smart.Domain.Entities;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoItem
    {
        /// <summary>
        /// The entity references are separate from the flat fields. Nothing here keeps a value such
        /// as SmkCod in step with smk, so the builder must fill both consistently.
        /// </summary>
        public OdontoPlano plano { get; set; }
        public Iop iop { get; set; }
        public Smk smk { get; set; }
        public Dente dente { get; set; }
        public OdontoDente odontoDente { get; set; }
        public OdontoLocal local { get; set; }
        public string CodigoSmk { get; set; }
        public string DescricaoProc { get; set; }
        public string TabelaProc { get; set; }
        public string TabelaProcCodigo { get; set; }
        public string Sigla { get; set; }
        public string CodigoProcedimento { get; set; }
        public string Observacao { get; set; }
        public decimal? Quantidade { get; set; }
        public int? SerieOsm { get; set; }
        public int? NumeroOsm { get; set; }
        /// <summary>
        /// ValorUni is a string while Quantidade is decimal?, so any total must parse ValorUni
        /// first.
        /// </summary>
        public string ValorUni { get; set; }
        public string SmkCod { get; set; }
        public string SmkTipo { get; set; }
        public int CodigoPlano { get; set; }
        public string Status { get; set; }
        public int? DenteCod { get; set; }
        public int? IdentDente { get; set; }
    }
}
