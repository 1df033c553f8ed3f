using System;

namespace Smart.Business.DTO.FilaDeEspera
{
    /// <summary>
    /// Filtro da fila de espera
    /// </summary>
    public class DTOFilaDeEsperaFiltroFila
    {
        /// <summary>
        /// Codigo da fila PSV
        /// </summary>
        public int[] psvCod { get; set; }

        /// <summary>
        /// Codigo do local
        /// </summary>
        public string setorCod { get; set; }

        /// <summary>
        /// Inico do periodo do grupo
        /// </summary>
        public DateTime inicioPeriodo { get; set; }

        /// <summary>
        /// Fim do periodo do grupo
        /// </summary>
        public DateTime fimPeriodo { get; set; }

        /// <summary>
        /// Nome do paciente
        /// </summary>
        public string paciente { get; set; }

        /// <summary>
        /// Indica se eh para retornar meus pacientes
        /// </summary>
        public bool ckMeusPacientes { get; set; }

        /// <summary>
        /// Indica se eh para retornar pacientes atendidos
        /// </summary>
        public bool ckPacientesAtendidos { get; set; }

        /// <summary>
        /// Indica se eh para retornar atendimentos individuais
        /// </summary>
        public bool ckIndividual { get; set; }

        /// <summary>
        /// Indica se eh para retornar atendimentos em grupos
        /// </summary>
        public bool ckEmGrupo { get; set; }
    }
}
