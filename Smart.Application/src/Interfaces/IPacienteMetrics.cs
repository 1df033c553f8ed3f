/*
 * Exposes System.Diagnostics.Metrics integer counters for patient searches, cached searches,
 * images and current-sector lookups.
 */
using System.Diagnostics.Metrics;

namespace Smart.Application.Interfaces
{
    public interface IPacienteMetrics
    {
        Counter<int> BuscasCounter { get; }
        Counter<int> BuscasComCacheCounter { get; }
        Counter<int> ImagensCounter { get; }
        Counter<int> SetorAtualCounter { get; }
    }
}
