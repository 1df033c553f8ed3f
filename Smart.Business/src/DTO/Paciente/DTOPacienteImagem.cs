/*
 * Holds two strings, ImgNome and ImgImagem, and two optional ints, ImgAltura and ImgLargura, with
 * no checks on any of them.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.Paciente;

public class DTOPacienteImagem
{
    public string ImgNome { get; set; }
    public string ImgImagem { get; set; }
    public int? ImgAltura { get; set; }
    public int? ImgLargura { get; set; }
}
