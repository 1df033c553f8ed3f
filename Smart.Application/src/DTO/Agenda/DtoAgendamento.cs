namespace Smart.Application.DTO.Agenda
{
    /// <summary>
    /// Slot row of BuscarAgendamentosSlots and BuscarUltimoAgendamentoProcedimento. The start and
    /// end times are non-nullable, so an empty slot cannot show a missing time as null.
    /// </summary>
    public class DtoAgendamentoSlot
    {
        public int AgendamentoId { get; set; }                // AGM_COD
        public int horarioId { get; set; }                    // HOR_ID
        public int PacienteAgendamentoId { get; set; }        // ID_PAC_AGA
        public int RegistroPaciente { get; set; }             // PAC_REG
        public DateTime AgendamentoHoraInicial { get; set; }  // AGM_THRINI
        public DateTime AgendamentoHoraFinal { get; set; }    // AGM_THRFIN
        public string? Token { get; set; }                     // TOKEN
        public string? Agendamento_p_extra { get; set; }                // AGENDAMENTO_P_EXTRA
        public string? Origem { get; set; }                     // ORIGEM_AGENDAMENTO
        /// <summary>
        /// Unlike the other lists in this file, this one has no initializer and is null unless
        /// assigned.
        /// </summary>
        public List<DtoAgendamentoProcedimento> Procedimentos { get; set; } // Lista de procedimentos agendados
    }

    /// <summary>
    /// Every field is a text code, so comparisons are ordinal string matches.
    /// </summary>
    public class DtoAgendamentoProcedimento
    {
        public string TipoServico { get; set; }             // TAG (TPP_SMK)
        public string CodigoServico { get; set; }           // SMK_ROT (SMK_COD)
        public string Convenio { get; set; }                // CNV_COD
        public string Status { get; set; }                  // STR_COD
        public string Teleconsulta { get; set; }            // IND_TELECONSULTA
    }

    /// <summary>
    /// One day of a provider's slots. DiaSemana is text here, while DtoGradeHorario uses a short.
    /// </summary>
    public class DtoRetornoSlotInfo
    {
        public string DiaSemana { get; set; } = string.Empty;
        public DateTime Data { get; set; }
        public string Local { get; set; } = string.Empty;
        public int CodigoPrestador { get; set; }
        public int VagasExtra { get; set; }
        public List<DtoRetornoHorarioSlotInfo> Horarios { get; set; } = [];
    }
    /// <summary>
    /// Flat schedule row. One provider, class and weekday can have several rows that differ only in
    /// time band or validity range.
    /// </summary>
    public class DtoGradeHorario
    {
        // Identificadores
        public int IdHorario { get; set; }                    // ID_HORARIO
        public int CodigoPrestador { get; set; }              // HOR_MED
        public string CodigoClasse { get; set; }              // HOR_EXT (CLS_COD)
        public string CodigoLocal { get; set; }               // HOR_LOC (LOC_PREFEREN)
        public short DiaSemana { get; set; }                  // HOR_DIA (DIA_SEMANA)

        // Horário e Intervalos
        public string HoraInicial { get; set; }               // HOR_HINI_PADRAO (TIME)
        /// <summary>
        /// Times are held as strings, so parse them before comparing or doing arithmetic.
        /// </summary>
        public string HoraFinal { get; set; }                 // HOR_HFIN_PADRAO (TIME)
        /// <summary>
        /// The interval is in minutes per DtoHorarioItem. Check for zero before dividing a time
        /// band by it.
        /// </summary>
        public short IntervaloAtendimento { get; set; }       // HOR_INTERVALO
        public short QuantidadeVagas { get; set; }            // HOR_N_VAGAS (VAGAS)
        public short QuantidadeVagasExtra { get; set; }       // HOR_N_VAGAS_EXTRA (VAGAS_EXTRA)
        // Vigência
        public DateTime DataVigenciaInicial { get; set; }     // HOR_DTINI_REG (DT_INI_VIGENCIA)
        /// <summary>
        /// Both validity bounds are required, so an open-ended range cannot be expressed as null.
        /// </summary>
        public DateTime DataVigenciaFinal { get; set; }       // HOR_DTFIN_REG (DT_FIN_VIGENCIA)
        public string MotivoAlteracao { get; set; }           // HOR_MOTIVO (MOTIVO_ALTERACAO)
        // Aplicação de Convênio
        public string TipoAplicacaoConvenio { get; set; }     // HOR_TODOS_CONVENIO (APLICA_GERAL)
        // nova propriedade para armazenar os convênios vinculados
        public List<string> Convenios { get; set; } = new();
    }

    /// <summary>
    /// Rows of DtoGradeHorario that share provider, class and weekday are folded into one entry,
    /// and their time bands go into Horarios.
    /// </summary>
    public class DtoGradeHorarioAgrupado
    {
        /// <summary>
        /// Código do médico/prestador
        /// </summary>
        public int CodigoPrestador { get; set; }

        /// <summary>
        /// Código da classe/especialidade
        /// </summary>
        public string CodigoClasse { get; set; }

        /// <summary>
        /// Dia da semana
        /// </summary>
        public short DiaSemana { get; set; }

        /// <summary>
        /// Código da parada obrigatória
        /// </summary>
        public int CodigoParadaObrigatoria { get; set; }

        /// <summary>
        /// Quantidade de vagas extra no dia
        /// </summary>
        public short QuantidadeVagasExtraDia { get; set; }

        /// <summary>
        /// Lista de horários que compartilham as mesmas características
        /// </summary>
        public List<DtoHorarioItem> Horarios { get; set; } = [];
    }

    /// <summary>
    /// Occupant of a slot, with the procedures booked in it. The list starts empty rather than
    /// null.
    /// </summary>
    public class DtoRetornoOcupanteInfo
    {
        public int HorarioId { get; set; }
        public int CodigoAgendamentoPaciente { get; set; }          // ID_PAC_AGA
        public int CodigoAgendamento { get; set; }                  // AGM_COD
        public int PacienteRegistro { get; set; }                   // AGM_PAC
        public string AgendamentoExtra { get; set; } = string.Empty;// AGM_EXT - CÓDIGO COMPLETO COM HÍFEN
        public List<DtoRetornoProcedimentoInfo> Procedimentos { get; set; } = [];
    }

    /// <summary>
    /// Example using these docs: 08:00 to 12:00 with a 15-minute interval gives 240 / 15 = 16
    /// intervals. With QuantidadeVagas 2 that makes 32 regular places, before QuantidadeVagasExtra
    /// is added.
    /// </summary>
    public class DtoHorarioItem
    {
        /// <summary>
        /// Identificador do horário
        /// </summary>
        public int IdHorario { get; set; }

        /// <summary>
        /// Local de atendimento preferencial
        /// </summary>
        public string CodigoLocal { get; set; }

        /// <summary>
        /// Hora inicial do atendimento (HH:mm)
        /// </summary>
        public string HoraInicial { get; set; }

        /// <summary>
        /// Hora final do atendimento (HH:mm)
        /// </summary>
        public string HoraFinal { get; set; }

        /// <summary>
        /// Intervalo de atendimento em minutos
        /// </summary>
        public short IntervaloAtendimento { get; set; }

        /// <summary>
        /// Quantidade de vagas disponíveis por intervalo
        /// </summary>
        public short QuantidadeVagas { get; set; }

        /// <summary>
        /// Quantidade extra de vagas
        /// </summary>
        public short QuantidadeVagasExtra { get; set; }

        /// <summary>
        /// Data de início da vigência destes parâmetros
        /// </summary>
        public DateTime DataVigenciaInicial { get; set; }

        /// <summary>
        /// Data de término da vigência
        /// </summary>
        public DateTime DataVigenciaFinal { get; set; }

        /// <summary>
        /// Aplicação geral de convênio (SIM/NÃO)
        /// </summary>
        public string TipoAplicacaoConvenio { get; set; }

        /// <summary>
        /// Lista de convênios vinculados (quando TipoAplicacaoConvenio == NÃO)
        /// </summary>
        public List<string> Convenios { get; set; } = new();
    }

    /// <summary>
    /// Restrições aplicáveis a um horário.
    /// </summary>
    public class DtoHorarioRestricao
    {
        /// <summary>
        /// ID do horário que se quer obter os restrições
        /// </summary>
        public int IdHorario { get; set; }

        /// <summary>
        /// Horário do slot (HH:mm) para filtrar as restrições
        /// </summary>
        public string HoraSlot { get; set; }

        /// <summary>
        /// Lista de restrições a serem aplicadas
        /// </summary>
        public List<DtoRestricao> Restricoes { get; set; }
    }
    /// <summary>
    /// Origem is free text; nothing here limits its values.
    /// </summary>
    public class DtoRestricao
    {
        public int IdRestricao { get; set; }
        public string Origem { get; set; }
    }
    /// <summary>
    /// Header of a group of appointments. The agendamentos list has no initializer and is null
    /// unless set.
    /// </summary>
    public class DTORetornoAgendamentos
    {
        public DateTime DthrAgenda { get; set; }
        public string TipoAgenda { get; set; } 
        /// <summary>
        /// A bool here, while DTOAgendaLista.AgmTeleConsulta is text.
        /// </summary>
        public bool ETeleConsulta { get; set; }
        public string NomeGrupo { get; set; }
        public string SmkRot { get; set; }
        public int AgmMed { get; set; }
        public List<DTOAgendaLista> agendamentos { get; set; }
    }
}
