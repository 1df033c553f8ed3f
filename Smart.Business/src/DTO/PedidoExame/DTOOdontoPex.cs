/*
 * Holds a flat record with a nullable decimal key, name strings, two non-nullable DateTimes and
 * optional int references, with no logic.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.PedidoExame
{
    public class DTOOdontoPex
    {
        public decimal? OdontoPexCod { get; set; }
        public string OdontoPexNome { get; set; }
        public int OdontoPexMed { get; set; }
        public string OdontoPsvNome { get; set; }
        public string OdontoPexPacNome { get; set; }
        public string? OdontoPexObs { get; set; }
        /// <summary>
        /// Both DateTime fields are non-nullable, so unset values read as DateTime.MinValue instead
        /// of null.
        /// </summary>
        public DateTime OdontoPexDthr { get; set; }
        public DateTime OdontoPexDthrAgenda { get; set; }
        public int? OdontoPexPacReg { get; set; }
        public int? OdontoPexPsvCod { get; set; }
    }
}
