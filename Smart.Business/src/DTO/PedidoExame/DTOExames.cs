/*
 * Describes one entry keyed by a decimal ExmCod, with mostly nullable fields. DTOItemExame embeds
 * it through its Exm property and repeats its key as ExsExmCod.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.PedidoExame
{
    public class DTOExames
    {
        public decimal ExmCod { get; set; }
        public string? ExmNome { get; set; }
        public string? ExmTipo { get; set; }
        public string? ExmSmkTipo { get; set; }
        public string? ExmSmkCod { get; set; }
        public string? ExmRot { get; set; }
        public string? ExmIndLiberado { get; set; }
        public int? ExmQtdeDef { get; set; }
        public int? psvCod { get; set; }
        public string ExmPedInterno { get; set; }
        public int? FdlId { get; set; }
    }
}
