/*
 * Holds one booked service as settable properties; AgendamentoIAgendamentoPId is an int?, the same
 * type as the AgendamentoPAgendamentoId fields of AgendamentoPaciente.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Service booked for a patient within an online booking (table agendamento_item).
/// </summary>
public partial class AgendamentoItem
{
    public int AgendamentoIId { get; set; }

    public int? AgendamentoIAgendamentoPId { get; set; }

    public string? AgendamentoISmkTipo { get; set; }

    public string? AgendamentoISmkCod { get; set; }

    public string? AgendamentoIStatus { get; set; }

    public string? AgendamentoICnvCod { get; set; }

    public string? AgendamentoITeleconsulta { get; set; }

    public string? AgendamentoIUsrLoginCanc { get; set; }

    /// <summary>
    /// The ...Canc fields are all nullable, so an item with none of them set reads null in each.
    /// </summary>
    public DateTime? AgendamentoIDthrCanc { get; set; }

    public string? AgendamentoIMotivoCanc { get; set; }
}
