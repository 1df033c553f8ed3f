/*
 * Holds one string per face for the tooth given by DenteCod; none of the six has an initializer,
 * so an unset face is null.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTODenteFaces
    {
        public int DenteCod { get; set; }
        public string Direito { get; set; }
        public string Esquerdo { get; set; }
        public string Topo { get; set; }
        public string Baixo { get; set; }
        public string Centro { get; set; }
        public string Fundo { get; set; }

    }
}
