/*
 * Defines one shared static Meter and a class that creates four int counters on whatever meter it
 * is given. Passing ApplicationMetrics.PacienteMeter reports the counters under that meter's name.
 */
using System.Diagnostics.Metrics;

namespace Smart.Business.Metrics;

public static class ApplicationMetrics
{
    /// <summary>
    /// Static readonly, so it is created once per process and shared by every user of the class.
    /// </summary>
    public static readonly Meter PacienteMeter = new("Smart.Business.BLL.Paciente");
}

public class PacienteMetrics
{
    public Counter<int> BuscasCounter { get; }
    public Counter<int> BuscasComCacheCounter { get; }
    public Counter<int> ImagensCounter { get; }
    public Counter<int> SetorAtualCounter { get; }

    public PacienteMetrics(Meter meter)
    {
        // Counters only increase, so callers record each event by adding a positive int.
        BuscasCounter = meter.CreateCounter<int>("paciente_buscas_total", description: "Número de buscas diretas de pacientes no banco.");
        BuscasComCacheCounter = meter.CreateCounter<int>("paciente_buscas_cache_total", description: "Número de buscas de pacientes que utilizaram o cache.");
        ImagensCounter = meter.CreateCounter<int>("paciente_imagens_buscadas_total", description: "Número de buscas por imagens de pacientes.");
        SetorAtualCounter = meter.CreateCounter<int>("paciente_setor_atual_buscas_total", description: "Número de buscas pelo setor atual do paciente.");
    }
}
