/*
 * Describes one entry of a DTONovaOs itens list. It is keyed by short, int and int values and
 * carries optional quantity, value and timestamp fields. SmkRot is [NotMapped], so
 * attribute-driven mappers leave it out of the stored columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.OrdemDeServico
{
    public class DTONovaSmm
    {
        public short SmmOsmSerie { get; set; }
        public int SmmOsm { get; set; }
        public int SmmNum { get; set; }
        public string SmmTpcod { get; set; }
        public string SmmCod { get; set; }
        public decimal? SmmQt { get; set; }
        public string? SmmExec { get; set; }
        public string SmmSfat { get; set; }
        public string? SmmRep { get; set; }
        public string SmmStr { get; set; }
        public int? SmmMed { get; set; }
        /// <summary>
        /// float is binary floating point, so a value such as 0.1 is held only approximately,
        /// unlike the decimal SmmQt beside it.
        /// </summary>
        public float? SmmVlr { get; set; }
        public string? SmmIndUrg { get; set; }
        public string? SmmExportFat { get; set; }
        public DateTime? SmmDthrColeta { get; set; }
        //propriedade p/ labs.
        [NotMapped]
        public string? SmkRot { get; set; }
    }
}
