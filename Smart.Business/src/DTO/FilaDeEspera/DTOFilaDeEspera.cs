using System;

namespace Smart.Business.DTO.FilaDeEspera
{
    /// <summary>
    /// Classe base para o DB da fila de espera
    /// </summary>
    public class DTOFilaDeEspera
    {
        /// <summary>
        /// Indica se o atendimento é de uma mudança de fila
        /// </summary>
        public bool transferir { get; set; }

        /// <summary>
        /// Indica se a ordem é prioritária
        /// </summary>
        public string tipoOrdem { get; set; }

        /// <summary>
        /// Número de Atendimento do paciente
        /// </summary>
        public int FlePacReg { get; set; }

        /// <summary>
        /// CRM do profissional
        /// </summary>
        public string FleStrCod { get; set; }

        /// <summary>
        /// BIP do paciente
        /// </summary>
        public string FleBip { get; set; }

        /// <summary>
        /// Indicador se é preferencial
        /// </summary>
        public string FlePreferencial { get; set; }

        /// <summary>
        /// Horário da chegada do paciente na fila
        /// </summary>
        public DateTime FleDthrChegada { get; set; }

        /// <summary>
        /// Profissional que irá atender o paciente (Registro da tabela 'Psv')
        /// </summary>
        public int FlePsvCod { get; set; }

        /// <summary>
        /// Ordem do horário da chegada do paciente
        /// </summary>
        public decimal NovaOrdem { get; set; }

        /// <summary>
        /// Ordem de precedência do atendimento
        /// </summary>
        public decimal FleOrdem { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        public string FleObs { get; set; }

        /// <summary>
        /// Status da fila de espera
        /// </summary>
        public string FleStatus { get; set; }

        /// <summary>
        /// Login do usuário que está alterando os dados
        /// </summary>
        public string FleUsrLogin { get; set; }

        /// <summary>
        /// Responsavel (Registro da tabela 'Psv')
        /// </summary>
        public Nullable<int> FlePsvResp { get; set; }

        /// <summary>
        /// Data e hora do último registro do paciente
        /// </summary>
        public Nullable<DateTime> FleDthrReg { get; set; }

        /// <summary>
        /// Registro antes do qual deve ficar o paciente
        /// </summary>
        public DTOFilaDeEsperaListaFila antesDe { get; set; }

    }
}
