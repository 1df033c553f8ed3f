/*
 * Sets up `System.Diagnostics.Metrics` counters for patient lookups. A static `Meter` is shared
 * across the process, and `PacienteMetrics` creates four integer counters from whatever `Meter` it
 * is given. The counters cover direct database searches, cached searches, image searches and
 * current-sector searches. Callers add to them, and metric listeners collect the values under the
 * counter names.
 */
using System.Diagnostics.Metrics;

namespace Smart.Infrastructure.Metrics;

public static class ApplicationMetrics
{
    /// <summary>
    /// A single static instance, so every user of this field reports under the same meter name.
    /// </summary>
    public static readonly Meter PacienteMeter = new("Smart.Infrastructure.Persistence.Repositories.PacienteRepository");
}

public class PacienteMetrics : Smart.Application.Interfaces.IPacienteMetrics
{
    public Counter<int> BuscasCounter { get; }
    public Counter<int> BuscasComCacheCounter { get; }
    public Counter<int> ImagensCounter { get; }
    public Counter<int> SetorAtualCounter { get; }

    /// <summary>
    /// The counters are created once per instance on the given meter. Building two instances on the
    /// same meter creates the same-named counters twice.
    /// </summary>
    public PacienteMetrics(Meter meter)
    {
        BuscasCounter = meter.CreateCounter<int>("paciente_buscas_total", description: "Número de buscas diretas de pacientes no banco.");
        BuscasComCacheCounter = meter.CreateCounter<int>("paciente_buscas_cache_total", description: "Número de buscas de pacientes que utilizaram o cache.");
        ImagensCounter = meter.CreateCounter<int>("paciente_imagens_buscadas_total", description: "Número de buscas por imagens de pacientes.");
        SetorAtualCounter = meter.CreateCounter<int>("paciente_setor_atual_buscas_total", description: "Número de buscas pelo setor atual do paciente.");
    }
}
