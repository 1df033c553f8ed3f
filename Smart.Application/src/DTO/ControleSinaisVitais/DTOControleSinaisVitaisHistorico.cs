/*
 * Lists a past vital-signs entry by time, patient and origin, and Internacao is nullable here,
 * unlike in DTOControleSinaisVitais.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.ControleSinaisVitais
{
    public class DTOControleSinaisVitaisHistorico
    {
        public DateTime DataHora { get; set; }
        public int Paciente { get; set; }
        public short? Internacao { get; set; }
        public string Origem { get; set; }
    }
}
