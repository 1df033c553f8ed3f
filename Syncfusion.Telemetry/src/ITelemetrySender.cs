using System.Threading;
using System.Threading.Tasks;

namespace Syncfusion.Telemetry
{
    /// <summary>
    /// Represents the telemetry sender interface
    /// </summary>
    internal interface ITelemetrySender
    {
        /// <summary>
        /// Sends the batch
        /// </summary>
        /// <param name="batch">Batch of data</param>
        /// <param name="cancellationToken">Token for cancellation</param>
        /// <returns>The task</returns>
        Task SendAsync(TelemetryBatch batch, CancellationToken cancellationToken);
    }
}
