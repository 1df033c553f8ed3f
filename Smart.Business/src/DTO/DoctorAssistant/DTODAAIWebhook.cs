namespace Smart.Business.DTO.DoctorAssistant
{
    /// <summary>
    /// Estrutura do evento de webhook do DAAI
    /// </summary>
    public class DTODAAIWebhook
    {
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Transcrição do relatório
        /// </summary>
        public string Transcription { get; set; }

        /// <summary>
        /// Gravação
        /// </summary>
        public RecordingModel Recording { get; set; }

        /// <summary>
        /// Relatório
        /// </summary>
        public ReportModel Report { get; set; }

        /// <summary>
        /// Metadados
        /// </summary>
        public MetadataModel Metadata { get; set; }
    }
}
