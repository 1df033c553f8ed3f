/*
 * Flat record of a reason entry with a type, code and description plus two more text fields; it
 * has no behavior.
 */
namespace Smart.Application.DTO.Motivo
{
    public class DTOMotivos
    {

        public string MotTipo { get; set; }

        public string MotCod { get; set; }

        public string MotDescr { get; set; }

        public string MotDelLogica { get; set; }

        public string MotIndObsObrig { get; set; }
    }
}
