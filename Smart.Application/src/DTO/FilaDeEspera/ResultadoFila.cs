using System;

namespace Smart.Application.DTO.FilaDeEspera
{
    /// <summary>
    /// Próximo paciente da fila escolhido pelo prefixo; dthrChegada nulo quando não há chegada a usar.
    /// </summary>
    public class ResultadoFila
    {
        public int pacReg { get; set; }
        public DateTime? dthrChegada { get; set; }
    }
}
