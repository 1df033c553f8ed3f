/*
 * Describes one item line of an Osm. SmmOsmSerie and SmmOsm tie it to its header, SmmNum numbers
 * it, and the rest hold code, quantity, value, sample and collection details.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.OrdemDeServico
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
        public int? SmmAux { get; set; }
        /// <summary>
        /// SmmVlr is float? while SmmQt and SmmProCod are decimal?, so arithmetic that mixes them
        /// needs an explicit conversion.
        /// </summary>
        public float? SmmVlr { get; set; }
        public string SmmIndUrg { get; set; }
        public string? SmmExportFat { get; set; }
        public DateTime? SmmDthrColeta { get; set; }
        public string SmmLtaCod { get; set; }
        public decimal? SmmProCod { get; set; }
        public int? SmmCceNum { get; set; }
        public string SmmAmoCod { get; set; }
        public int? SmmCthNum { get; set; }
        public string SmmCodAmostra { get; set; }
        public string? SmmObsAmostra { get; set; }
        public int? SmmSeqAmostra { get; set; }
        public int? SmmNumPai { get; set; }
        public string? SmmEtiCodAmostra { get; set; }
        public string? SmmUsrLoginColeta { get; set; }
        public DateTime? SmmDthrLanc { get; set; }
        public string? SmmPreCcv { get; set; }
        public string SmmTabCod { get; set; }

        /// <summary>
        /// NotMapped excludes SmkRot from Entity Framework column mapping, so it travels with the
        /// item without matching a column.
        /// </summary>
        [NotMapped]
        public string? SmkRot { get; set; }
    }
}
