namespace Smart.Domain.Entities
{
    public partial class Fle
    {
        public System.DateTime FleDthrChegada { get; set; }
        public int FlePsvCod { get; set; }
        public string FleStrCod { get; set; } = null!;
        public int FlePacReg { get; set; }
        /// <summary>
        /// System.DateTime carries no offset, so the timestamps here compare correctly only when
        /// all were written in the same time base.
        /// </summary>
        public System.DateTime? FleDthrAtendimento { get; set; }

        /// <summary>
        /// - Se este campo for maior que zero, o Paciente foi atendido entre as horas "FleDthrAguardo" e "FleDthrFinal"
        /// - Se este campo for zero, o Paciente NAO foi atendido entre estas horas
        /// - Este campo tambem eh importante para o Laboratorio/Hematologia para saber quais amostras eles ainda nao receberam
        /// </summary>
        public decimal FleOrdem { get; set; }
        public string? FleStatus { get; set; }
        public string FleUsrLogin { get; set; } = null!;
        public string? FleObs { get; set; }
        public System.DateTime? FleDthrMarcada { get; set; }
        public string? FleMarcExtra { get; set; }
        public System.DateTime? FleDthrFinal { get; set; }
        public int? FlePsvResp { get; set; }
        public string? FleObsPsv { get; set; }
        public string? FleMflRetorno { get; set; }
        public System.DateTime? FleDthrReg { get; set; }

        /// <summary>
        /// - So serah diferente no update, quando o status atual for pac.chegou ou voltar p/ o fim da fila
        /// - Assim monitora onde realmente o paciente deve aguardar na fila
        /// </summary>
        public System.DateTime? FleDthrChegadaInicial { get; set; }
        public string? FleProced { get; set; }
        public string? FleCor { get; set; }
        public string? FleBip { get; set; }
        public string? FleVersao { get; set; }
        public string? FleUsrAtendimento { get; set; }
        public string? FleUsrFinal { get; set; }
        public System.DateTime? FleDthrHoraAguardo { get; set; }

        /// <summary>
        /// - Serie da OS (ordem de servico) que agendou esta FleOrdem (essa solicitacao)
        /// </summary>
        public short? FleOsmSerie { get; set; }

        /// <summary>
        /// - Numero da OS (ordem de servico) que agendou esta FleOrdem (essa solicitacao)
        /// </summary>
        public int? FleOsmNum { get; set; }
        /// <summary>
        /// FleOsmSerie, just above, is short. A value taken from an int needs an explicit cast and
        /// must fit -32768 to 32767, or an unchecked cast wraps.
        /// </summary>
        public int? FleSmmNum { get; set; }
        /// <summary>
        /// FleLocCod and FleLocCodNavigation are separate properties, and nothing here keeps them
        /// in step. The same holds for the other code and navigation pairs.
        /// </summary>
        public string FleLocCod { get; set; } = null!;
        public string? FlePreferencial { get; set; }
        /// <summary>
        /// FleId is nullable, so a row can exist without it.
        /// </summary>
        public int? FleId { get; set; }

        /// <summary>
        /// - So serah null quando for guardado historico de agendamentos
        /// - Neste caso, no mobile deve ser respeitado o campo "FleMarcExtra" para definir a posticao do paciente na fila
        /// </summary>
        public string? FleIndOcupado { get; set; }
        public int? FleSmaNum { get; set; }
        /// <summary>
        /// FleSmaSerie is int while FleOsmSerie is short, so the two Serie fields do not share a
        /// range.
        /// </summary>
        public int? FleSmaSerie { get; set; }
        public string? FlePsvTPrefixo { get; set; }
        public int? FleIdFilaSolicitacaoRd { get; set; }

        /// <summary>
        /// - Este campo, de certa forma, sera utilizado como AUXILIAR APENAS, pois estava sendo usado pela tela do mobile, 
        /// para a busca na fila de agendamentos. ENTAO, a partir de agora, o campo nova anamnese que sera possivel utilizar
        /// o campo original Pac.PacNomeBusca para fazer a busca neste mesmo endereco (funcoes disponibilizadas pela classe pac).
        /// </summary>
        public string? FlePacNome { get; set; }

        /// <summary>
        /// - Monitora se o Paciente foi atendido num retorno desta FleOrdem
        /// </summary>
        public string? FleRetorno { get; set; }
        public string? FleRiscoQueda { get; set; }
        public string? FleVulneravel { get; set; }
        public int? FleTolifeEpisode { get; set; }
        public System.DateTime? FleDthrChegadaAgm { get; set; }
        public string? FleAtdTipo { get; set; }
        public string? FleAtdLocal { get; set; }
        public int? FleIdUsr { get; set; }
        public System.DateTime? FleDthrInicioSeq { get; set; }
        public int? FleAgmId { get; set; }

        /// <summary>
        /// These required navigations start as null through null!. Each holds null until it is
        /// assigned or loaded, despite its non-nullable type.
        /// </summary>
        public virtual Loc FleLocCodNavigation { get; set; } = null!;
        public virtual Pac FlePacRegNavigation { get; set; } = null!;
        public virtual Psv FlePsvCodNavigation { get; set; } = null!;
        public virtual Str FleStrCodNavigation { get; set; } = null!;
        public virtual Usr FleUsrLoginNavigation { get; set; } = null!;
        public int? FleCod { get; set; }
        public string FleNome { get; set; }
    }
}
