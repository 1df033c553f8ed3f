/*
 * Bundles one Fle, one Pac and one Psv domain entity under lowercase property names.
 */
using Smart.Domain.Entities;

namespace Smart.Application.DTO.FilaDeEspera
{
    public class DTOFlePacPsv
    {
        public Fle fila { get; set; }
        public Pac pac { get; set; }
        public Psv psv { get; set; }
    }
}
