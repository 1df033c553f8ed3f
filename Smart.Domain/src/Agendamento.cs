/*
 * Holds an online booking header: an int id, a nullable date-time and three nullable strings, all
 * settable and unchecked.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Online booking header (table agendamento).
/// </summary>
public partial class Agendamento
{
    public int AgendamentoId { get; set; }

    public DateTime? AgendamentoDthr { get; set; }

    public string? AgendamentoUsrLogin { get; set; }

    public string? AgendamentoToken { get; set; }

    public string? AgendamentoOrigem { get; set; }
}
