/*
 * Row for one grouped entry: a HabGrupo string, integer Medico and Local, an optional group date,
 * names, integer keys, an optional Serie/Numero pair, a TpCod/Cod pair, dates and two bools.
 */
using System;

namespace Smart.Application.DTO.FilaDeEspera
{
    public class DTOFilaDeEsperaGrupo
    {
        public string HabGrupo { get; set; }

        public int Medico { get; set; }

        public int Local { get; set; }

        public DateTime? DataGrupo { get; set; }

        public string MedicoNome { get; set; }

        /// <summary>
        /// PacienteAgm and Paciente are separate ints, both zero when unset.
        /// </summary>
        public int PacienteAgm { get; set; }

        public int Paciente { get; set; }

        public string NomePaciente { get; set; }

        public short? Serie { get; set; }

        public int? Numero { get; set; }

        public DateTime? PreRoom { get; set; }

        public string TpCod { get; set; }

        public string Cod { get; set; }

        /// <summary>
        /// Unlike DataGrupo and PreRoom, Data is non-nullable, so unset reads as DateTime.MinValue.
        /// </summary>
        public DateTime Data { get; set; }

        public DateTime? Nascimento { get; set; }

        public string SmkNome { get; set; }

        public string Teleconsulta { get; set; }

        public bool Selecionado { get; set; }

        public bool Todos { get; set; }
    }
}
