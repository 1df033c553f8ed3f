/*
 * Wraps one Url string that starts empty rather than null.
 */
namespace Smart.Application.DTO.ImagensPaciente
{
    public class DTOImagensPacienteUrl
    {
        public string Url { get; set; } = string.Empty;
    }
}
