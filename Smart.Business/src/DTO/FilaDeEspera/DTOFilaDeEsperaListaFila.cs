using System;

namespace Smart.Business.DTO.FilaDeEspera
{
    /// <summary>
    /// Classe base da lista da tabela 'FleFdeGrup' utilizado na tela de Fila de Espera
    /// </summary>
    public class DTOFilaDeEsperaListaFila
    {
        /// <summary>
        /// Senha do paciente
        /// </summary>
        public string FleSenha { get; set; }

        /// <summary>
        /// Horario que o paciente chegou na fila
        /// </summary>
        public DateTime FleDthrChegada { get; set; }

        /// <summary>
        /// Tempo de espera do paciente
        /// </summary>
        public int FleTempoEspera { get; set; }

        /// <summary>
        /// Tempo decorrido do paciente na fila
        /// </summary>
        public int FleTempoDecorrido { get; set; }

        /// <summary>
        /// Hora marcada pelo paciente
        /// </summary>
        public Nullable<DateTime> FleDthrMarcada { get; set; }

        /// <summary>
        /// Horario de atendimento do paciente
        /// </summary>
        public Nullable<DateTime> FleDthrAtendimento { get; set; }

        /// <summary>
        /// Tempo de Atendimento do paciente
        /// </summary>
        public int FleTempoAtendimento { get; set; }

        /// <summary>
        /// CRM
        /// </summary>
        public string FleStrCod { get; set; }

        /// <summary>
        /// Nome do Profissional de Saúde
        /// </summary>
        public string FleStrNome { get; set; }

        /// <summary>
        /// Número de atendimento do paciente
        /// </summary>
        public int PacReg { get; set; }

        /// <summary>
        /// Nome do paciente
        /// </summary>
        public string PacNome { get; set; }

        /// <summary>
        /// Nome do convenio do paciente
        /// </summary>
        public string ConvNome { get; set; }

        /// <summary>
        /// Número do registro do paciente
        /// </summary>
        public Nullable<int> PacPront { get; set; }

        /// <summary>
        /// Sexo do paciente
        /// </summary>
        public string PacSexo { get; set; }

        /// <summary>
        /// Idade do paciente
        /// </summary>
        public int PacIdade { get; set; }

        /// <summary>
        /// caminho de onde o paciente está na clinica ou na empresa pode ser escrito
        /// </summary>
        public string FleLocal { get; set; }

        /// <summary>
        /// Cor que o paciente fica na fila
        /// </summary>
        public string FleCor { get; set; }

        /// <summary>
        /// Procedimento que o paciente está fazendo
        /// </summary>
        public string FleProcedimento { get; set; }

        /// <summary>
        /// Continua sendo o CRM mas esta tabela esta muito ligada com a FleFdeGrup que usa o psv como se fosse o CRM
        /// </summary>
        public int PsvCod { get; set; }

        /// <summary>
        /// Apelido do profissional de saúde responsável pelo atendimento
        /// </summary>
        public string PsvApelResp { get; set; }

        /// <summary>
        /// Status geral do paciente
        /// </summary>
        public string FleStatus { get; set; }

        /// <summary>
        /// Observação do usuario
        /// </summary>
        public string FleObsPsv { get; set; }

        /// <summary>
        /// Recebe o mensagens da edição de medico
        /// </summary>
        public string? FleMflRetorno { get; set; }

        /// <summary>
        /// Horario que o paciente chegou na fila
        /// </summary>
        public Nullable<DateTime> FleDthrChegadaInicial { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        public string FleObs { get; set; }

        /// <summary>
        /// Quantidade de chamadas
        /// </summary>
        public int QtdeChamada { get; set; }

        /// <summary>
        /// Indicador se é preferencial
        /// </summary>
        public string FlePreferencial { get; set; }

        /// <summary>
        /// Ordem de precedência do atendimento
        /// </summary>
        public decimal FleOrdem { get; set; }

        /// <summary>
        /// Indicador se é teleconsulta
        /// </summary>
        public bool IndTeleconsulta { get; set; }

        /// <summary>
        /// Horario do agendamento
        /// </summary>
        public Nullable<DateTime> DthrGrupo { get; set; }

        /// <summary>
        /// Descrição do agendamento em grupo
        /// </summary>
        public string? AgdDescrGrupo { get; set; }

        /// <summary>
        /// Descrição do Agrupamento ou Lote
        /// </summary>
        public string? Agrupamento { get; set; }
    }
}
