using System.Collections.Generic;

namespace Syncfusion.Telemetry
{
    /// <summary>
    /// Represents a batch of telemetry data sent by <see cref="ITelemetrySender"/>
    /// </summary>
    internal sealed class TelemetryBatch
    {
        /// <summary>
        /// The SDK the batch reports on
        /// </summary>
        public SdkName Sdk { get; set; }

        /// <summary>
        /// The components of that SDK in use
        /// </summary>
        public List<ComponentName> Components { get; set; } = new List<ComponentName>();
    }
}
