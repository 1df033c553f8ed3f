/*
 * Holds ImgNome and ImgImagem strings with optional int ImgAltura and ImgLargura, all null until
 * set.
 */
namespace Smart.Application.DTO.Paciente
{
    public class DTOPacienteImagem
    {
        public string? ImgNome { get; set; }
        public string? ImgImagem { get; set; }
        public int? ImgAltura { get; set;}
        public int? ImgLargura { get; set; }
    }
}
