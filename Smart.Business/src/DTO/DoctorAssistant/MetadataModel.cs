namespace Smart.Business.DTO.DoctorAssistant
{
    /// <summary>
    /// Metadados
    /// </summary>
    public class MetadataModel
    {
        /// <summary>
        /// Doctor Assistant
        /// </summary>
        public DaaiMetadata Daai { get; set; }
    }
}
