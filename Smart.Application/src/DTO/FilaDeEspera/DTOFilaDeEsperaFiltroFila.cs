/*
 * Filter criteria: an array of psvCod values, a setor code, a DateTime range, a paciente string,
 * checkbox flags and a Codigo/Opcao pair.
 */
using System;

namespace Smart.Application.DTO.FilaDeEspera
{
    public class DTOFilaDeEsperaFiltroFila
    {
        /// <summary>
        /// The array is null until set, so readers handle null as well as empty.
        /// </summary>
        public int[] psvCod { get; set; }
        public string setorCod { get; set; }
        /// <summary>
        /// Non-nullable, so an unset bound reads as DateTime.MinValue rather than meaning no limit.
        /// </summary>
        public DateTime inicioPeriodo { get; set; }
        public DateTime fimPeriodo { get; set; }
        public string paciente { get; set; }
        public bool ckMeusPacientes { get; set; }
        public bool ckPacientesAtendidos { get; set; }

        //Filtro por Grupo/Convênio
        public bool ckIndividual { get; set; }
        public bool ckEmGrupo { get; set; }
        public int Codigo { get; set; }
        public string Opcao { get; set; }
    }
}
