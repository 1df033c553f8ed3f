/*
 * Holds one weight reading for a patient, with a measurement time and a separate registration
 * time.
 */
namespace Smart.Application.DTO.ControleSinaisVitais.Peso
{
    public class DTOControlePeso
    {
        public int ID { get; set; }
        public int Paciente { get; set; }   // PAC
        public DateTime DataHora { get; set; }      // DTHR
        public decimal Peso { get; set; }           // PESO
        public string? Observacao { get; set; }     // OBS
        public DateTime DataHoraRegistro { get; set; } // DTHR_REG
        public string UsuarioRegistro { get; set; }    // USUARIO
        /// <summary>
        /// Peso is required while Altura is nullable, so a reading can carry weight alone.
        /// </summary>
        public decimal? Altura { get; set; }           // ALTURA
        }
}
