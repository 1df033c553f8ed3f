namespace Smart.Domain.Entities;

/// <summary>
/// Patient slot of an online booking (table agendamento_paciente).
/// </summary>
public partial class AgendamentoPaciente
{
    public int AgendamentoPId { get; set; }

    public int? AgendamentoPAgendamentoId { get; set; }

    public int? AgendamentoPHorarioId { get; set; }

    public int? AgendamentoPPacReg { get; set; }

    public DateTime? AgendamentoPHoraInicial { get; set; }

    public DateTime? AgendamentoPHoraFinal { get; set; }

    public string? AgendamentoPExtra { get; set; }
}
