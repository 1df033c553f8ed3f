using System.Text.Json.Serialization;

namespace Smart.Business.DTO.DoctorAssistant
{
    /// <summary>
    /// Gravação
    /// </summary>
    public class RecordingModel
    {
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }
    }
}
