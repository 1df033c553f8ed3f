using Smart.Database.Models;
using System;
using System.Collections.Generic;

namespace Smart.Business.DTO.Agenda
{
    /// <summary>
    /// One schedule row, flattened from the schedule, the patient, the plan and the insurer; the
    /// nullable fields may be missing when those joins bring no row.
    /// </summary>
    public class DTOAgendaLista
    {
        // Informações do grupo
        public DateTime? AgmDthrGrupo { get; set; }
        public DateTime DthrIni { get; set; }
        public string SmkRot { get; set; }

        // Informações dos dados do Paciente
        public int PacReg { get; set; }
        public string PacNome { get; set; }
        public string PacNomeSocial { get; set; }

        // Informações do tipo de atendimento/clinica ao qual o serviço está vinculado
        public string ClsCod { get; set; }
        public string ClsTp { get; set; }

        // Informações do Plano
        public string? StrCod { get; set; }
        public string? StrNome { get; set; }

        // Obs da agenda
        public string? AgmObs { get; set; }

        // Confirmador da agenda
        public string? AgmConfirmMoc { get; set; }

        // Tempo de atendimento
        public string tempo { get; set; }

        //Informação de falta
        public string AgmFalta { get; set; }

        //Informação de local de atendimento presencial
        public string? AgmLoc { get; set; }

        //Informações do médico/prof do atendimento
        public int AgmMed { get; set; }

        //Informação do local do atendimento externo
        public string? AgmExt { get; set; }

        //Informação de consulta telemedicina
        public string? AgmTeleConsulta { get; set; }


        //Informação do convênio do atendimento
        public string? CnvNome { get; set; }

        public int? PacPront { get; set; }
        public string? AgmAtend { get; set; }
        public string? AgmStrCod { get; set; }

        public string? AgmStat { get; set; }

        public string? AgdDescrGrupo { get; set; }

        public DateTime? AgmHini { get; set; }
    }

    /// <summary>
    /// Schedule rows grouped under a single date, type and professional.
    /// </summary>
    public  class DTORetornoAgendamentos
    {
        public DateTime DthrAgenda { get; set; }
        public string TipoAgenda { get; set; }
        public bool ETeleConsulta { get; set; }
        public string NomeGrupo { get; set; }
        public string SmkRot { get; set; }
        public int AgmMed { get; set; }

        public List<DTOAgendaLista> agendamentos { get; set; }
    }
}
