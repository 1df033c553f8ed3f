/*
 * Same four Rcl key parts as DTOImagensPacienteDadosAcesso, with RclTpCod cased differently, plus
 * a Chave string; strings start empty.
 */
using System;

namespace Smart.Application.DTO.ImagensPaciente
{
    public class DTOImagensPacienteDisponibilidade
    {
        public int RclPac { get; set; }
        public string RclTpCod { get; set; } = string.Empty;
        public string RclCod { get; set; } = string.Empty;
        public DateTime RclDthr { get; set; }
        public string Chave { get; set; } = string.Empty;
    }
}
