namespace Smart.Application.DTO.Agenda
{
    /// <summary>
    /// Row of IAgendaRepository.BuscarDadosAgendamento. AgmHini, AgmPac and AgmMed are value types,
    /// while AgmDthrGrupo and PacPront are nullable. AgmMed, AgmLoc, AgmExt and the start time are
    /// the four values that GetAgendamento takes to load a single appointment, so keep them
    /// together when passing a row on. The AGM_CONF_FMOC column is named AgmConfFMoc here but
    /// AgmConfirmMoc in DTOAgendaLista.
    /// </summary>
    public class DTOAgendaDados
    {
        /// <summary>
        /// Campo AGM_DTHR_GRUPO - Data/Hora do agrupamento do agendamento
        /// </summary>
        public DateTime? AgmDthrGrupo { get; set; }

        /// <summary>
        /// Campo AGM_HINI - Horário de início do agendamento
        /// </summary>
        public DateTime AgmHini { get; set; }

        /// <summary>
        /// Campo AGM_PAC - Código do paciente
        /// </summary>
        public int AgmPac { get; set; }

        /// <summary>
        /// Campo SMK_ROT - Rota (código do serviço/unidade)
        /// </summary>
        public string SmkRot { get; set; }

        /// <summary>
        /// Campo PAC_NOME - Nome do paciente
        /// </summary>
        public string PacNome { get; set; }

        /// <summary>
        /// Campo PAC_NOME_SOCIAL - Nome social do paciente
        /// </summary>
        public string PacNomeSocial { get; set; }

        /// <summary>
        /// Campo CNV_NOME - Nome do convênio
        /// </summary>
        public string CnvNome { get; set; }

        /// <summary>
        /// Campo PAC_PRONT - Número do prontuário
        /// </summary>
        public int? PacPront { get; set; }

        /// <summary>
        /// Campo AGM_ATEND - Atendimento
        /// </summary>
        public string AgmAtend { get; set; }

        /// <summary>
        /// Campo AGM_STR_COD - Código do status
        /// </summary>
        public string AgmStrCod { get; set; }

        /// <summary>
        /// Campo STR_NOME - Nome do status (vem da tabela STR_STATUS_MOV)
        /// </summary>
        public string StrNome { get; set; }

        /// <summary>
        /// Campo AGM_OBS - Observações do agendamento
        /// </summary>
        public string AgmObs { get; set; }

        /// <summary>
        /// Campo AGM_CONF_FMOC - Confirmação do agendamento
        /// </summary>
        public string AgmConfFMoc { get; set; }

        /// <summary>
        /// Campo AGM_MED - Código do médico/prestador
        /// </summary>
        public int AgmMed { get; set; }

        /// <summary>
        /// Campo AGM_LOC - Código do local
        /// </summary>
        public string AgmLoc { get; set; }

        /// <summary>
        /// Campo AGM_EXT - Extensão do código da classificação
        /// </summary>
        public string AgmExt { get; set; }
        public DateTime DataAgendamento { get; set; }
        public int PrestadorCodigo { get; set; }
        public string ClasseProcedimento { get; set; }
        public string Procedimento { get; set; }
        public string Local { get; set; }
        public DateTime Horario { get; set; }
        public string InformacoesAdicionais { get; set; }
        public string Restricoes { get; set; }
        public string Anesteco { get; set; }
        public string Localidade { get; set; }
        public int AgmPcm { get; set; }
        public string AgmTipoHorario { get; set; }
    }
}
