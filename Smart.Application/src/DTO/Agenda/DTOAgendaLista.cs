namespace Smart.Application.DTO.Agenda
{
    /// <summary>
    /// Row of BuscarAgendamentosPrestadorAsync and BuscarAgendamentosGrupoPrestadorAsync, nested
    /// under DTORetornoAgendamentos. The start time appears twice: DthrIni is a non-nullable value
    /// and AgmHini is nullable. The status code also appears twice, as StrCod and AgmStrCod. A
    /// mapper must fill the field that each consumer reads. AgmTeleConsulta is text here, while
    /// DTORetornoAgendamentos.ETeleConsulta is a bool, so a conversion is needed between them. The
    /// property tempo is lower-case, so JSON that has no naming policy also emits it lower-case.
    /// </summary>
    public class DTOAgendaLista
    {
        /// <summary>
        /// Campo AGM_DTHR_GRUPO - Data/Hora do agrupamento do agendamento
        /// </summary>
        public DateTime? AgmDthrGrupo { get; set; }

        /// <summary>
        /// Data/Hora do início (HINI)
        /// </summary>
        public DateTime DthrIni { get; set; }

        /// <summary>
        /// Rota do serviço (SMK_ROT)
        /// </summary>
        public string SmkRot { get; set; }

        /// <summary>
        /// Registro do paciente (PAC_REG)
        /// </summary>
        public int PacReg { get; set; }

        /// <summary>
        /// Nome do paciente (PAC_NOME)
        /// </summary>
        public string PacNome { get; set; }

        /// <summary>
        /// Nome social do paciente (PAC_NOME_SOCIAL)
        /// </summary>
        public string PacNomeSocial { get; set; }

        /// <summary>
        /// Código da classe (CLS_COD)
        /// </summary>
        public string ClsCod { get; set; }

        /// <summary>
        /// Tipo da classe (CLS_TP)
        /// </summary>
        public string ClsTp { get; set; }

        /// <summary>
        /// Código do status (STR_COD)
        /// </summary>
        public string StrCod { get; set; }

        /// <summary>
        /// Nome do status (STR_NOME)
        /// </summary>
        public string StrNome { get; set; }

        /// <summary>
        /// Observação (AGM_OBS)
        /// </summary>
        public string AgmObs { get; set; }

        /// <summary>
        /// Confirmação de moc (AGM_CONF_FMOC)
        /// </summary>
        public string AgmConfirmMoc { get; set; }

        /// <summary>
        /// Tempo (AGM_THR)
        /// </summary>
        public string tempo { get; set; }

        /// <summary>
        /// Falta (AGM_FALTA)
        /// </summary>
        public string AgmFalta { get; set; }

        /// <summary>
        /// Local (AGM_LOC)
        /// </summary>
        public string AgmLoc { get; set; }

        /// <summary>
        /// Médico (AGM_MED)
        /// </summary>
        public int AgmMed { get; set; }

        /// <summary>
        /// Extensão (AGM_EXT)
        /// </summary>
        public string AgmExt { get; set; }

        /// <summary>
        /// Teleconsulta (AGM_TELE_CONSULTA)
        /// </summary>
        public string AgmTeleConsulta { get; set; }

        /// <summary>
        /// Nome do convênio (CNV_NOME)
        /// </summary>
        public string CnvNome { get; set; }

        /// <summary>
        /// Prontuário do paciente (PAC_PRONT)
        /// </summary>
        public int? PacPront { get; set; }

        /// <summary>
        /// Atendimento (AGM_ATEND)
        /// </summary>
        public string AgmAtend { get; set; }

        /// <summary>
        /// Código do status (AGM_STR_COD)
        /// </summary>
        public string AgmStrCod { get; set; }

        /// <summary>
        /// Conclusão (AGM_STAT)
        /// </summary>
        public string AgmStat { get; set; }

        /// <summary>
        /// Nome do grupo de agendamento (AGD_DESCR_GRUPO)
        /// </summary>
        public string AgdDescrGrupo { get; set; }

        /// <summary>
        /// Data/Hora de início (AGM_HINI)
        /// </summary>
        public DateTime? AgmHini { get; set; }
    }
}
