/*
 * One scheduling entry with the doctor, nested time slots, status, patient, insurer header, guide
 * and user. confirmada and cancelado are strings, and tipoAgendamento is typed DateTime. horarios
 * and the nested objects have no initializers, so each stays null until it is assigned.
 */
using Smart.Application.DTO.Convenio;
using Smart.Application.DTO.Guia.ConsultaGuiaSp;
using Smart.Application.DTO.Paciente;

namespace Smart.Application.DTO.VelvibexConnect;

public class VelvibexConnectFila
{
    public string idAgendamento { get; set; }
    public int medicoCodigo { get; set; }
    public string medicoNome { get; set; }
    public string confirmada { get; set; }
    public string agendamentoExterno { get; set; }
    public string cancelado { get; set; }
    public string nomeSocialAlertar { get; set; }
    public List<DTOHorario> horarios { get; set; }
    public DTOStatus status { get; set; }
    public DTOPaciente paciente { get; set; }
    public DTOConvenioCabecalio convenio { get; set; }
    public DTOGuia guia { get; set; }
    public string idAgendamentoExterno { get; set; }
    public DateTime tipoAgendamento { get; set; }
    public DTOVelvibexConnectUsuario usuario { get; set; }
}
