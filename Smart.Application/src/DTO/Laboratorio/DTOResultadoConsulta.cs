/*
 * Flat row that merges Rcl result columns with the patient name and Osm request fields; it carries
 * values only and applies no rules.
 */
using System;

namespace Smart.Application.DTO.Laboratorio
{

    public class DTOResultadoConsulta
    {
        /// <summary>
        /// The Osm keys are nullable here, while RclPac, OsmMreq and SmmNum are plain ints that
        /// read as 0 when unset.
        /// </summary>
        public int? RclOsm { get; set; }
        public short? RclOsmSerie { get; set; }
        public string RclStat { get; set; }
        public string RclCod { get; set; }
        public int RclPac { get; set; }
        public int? RclCdgSerie { get; set; }
        public int? RclCdgNum { get; set; }
        public string SmkNome { get; set; }
        public string RclConclusao { get; set; }
        public DateTime? RclDthrLib { get; set; }
        public string RclTxt { get; set; }
        public string PacNome { get; set; }
        public string OsmStr { get; set; }
        /// <summary>
        /// All three timestamps in this class are nullable, so an unset date stays null.
        /// </summary>
        public DateTime? OsmDtSolic { get; set; }
        public string OsmMcnv { get; set; }
        public DateTime? OsmDthr { get; set; }
        public int OsmMreq { get; set; }
        public string RclAmoCod { get; set; }
        public string SmmCodAmostra { get; set; }
        public string RclObsAmostra { get; set; }
        public string SmkLd { get; set; }
        public string SmmPreCcv { get; set; }
        public int SmmNum { get; set; }
    }

}
