/*
 * Represents one line of a DTOPedidoExame exss list. It points at a DTOExames in two ways: by the
 * decimal ExsExmCod and by the embedded Exm object.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.PedidoExame
{
    public class DTOItemExame
    {
        public int ExsItemId { get; set; }
        public decimal ExsExmCod { get; set; }
        public int ExsPexPac { get; set; }
        public DateTime ExsPexDthr { get; set; }
        public string? ExsObs { get; set; }
        public decimal? ExsQtde { get; set; }
        /// <summary>
        /// ExmNome and ExmPedInterno repeat fields that also exist on Exm. Nothing here keeps the
        /// two copies in step, so code that changes one must update the other.
        /// </summary>
        public string ExmNome { get; set; }
        public string? ExsPedInt { get; set; }
        public string ExmPedInterno { get; set; }
        public string? ExsIndUrg { get; set; }
        public string ExsHorExec { get; set; }
        public int? ExsOrpNum { get; set; }
        public int? SmkQtdFree { get; set; }
        public int? SmkQtdFreeUtilizada { get; set; }
        public DTOExames Exm { get; set; }
        public int? ExsHspNum { get; set; }
        public bool? ExsRclVinculo{ get; set; }
    }
}
