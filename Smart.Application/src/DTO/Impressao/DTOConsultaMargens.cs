/*
 * Plain data holder for a lookup: three text keys and three nullable numbers, so any of the
 * numbers may be absent.
 */
namespace Smart.Application.DTO.Impressao
{
    public class DTOConsultaMargens
    {
        public string RclCod { get; set; }

        public string RclTpcod { get; set; }
        public string TipoLaudo { get; set; }
        public short? RclOsmSerie { get; set; }

        public int? RclOsm { get; set; }

        public int? RclSmm { get; set; }

    }
}
