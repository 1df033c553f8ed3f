using Smart.Domain.Entities;

namespace Smart.Application.DTO.FilaDeEspera
{
    public class DTOFlePacPsv
    {
        /// <summary>
        /// Holds domain entities directly rather than flattened fields.
        /// </summary>
        public Fle fila { get; set; }
        public Pac pac { get; set; }
        public Psv psv { get; set; }
        public string PsvApel { get; set; }
        public string PacApel { get; set; }
        public string FleCor { get; set; }
        public string FleAtdLocal { get; set; }
    }
}
