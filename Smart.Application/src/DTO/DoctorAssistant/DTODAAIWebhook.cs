/*
 * Object graph for a webhook body: the root holds an id, transcription text and three nested
 * objects, and the nested types carry a recording id, a specialty with free-form report content,
 * and metadata details.
 */
namespace Smart.Application.DTO.DoctorAssistant;


public class DTODAAIWebhook
{
    public string Id { get; set; }
    public string Transcription { get; set; }
    public RecordingModel Recording { get; set; }
    public ReportModel Report { get; set; }
    public MetadataModel Metadata { get; set; }
}

public class RecordingModel
{
    public string Id { get; set; }
}

public class ReportModel
{
    public string Specialty { get; set; }
    /// <summary>
    /// Values are typed object, so their runtime type depends on the deserializer that fills them.
    /// </summary>
    public Dictionary<string, object> Content { get; set; }
}

public class MetadataModel
{
    public DaaiMetadata Daai { get; set; }
}

public class DaaiMetadata
{
    public string Version { get; set; }
    public string Origin { get; set; }
    public bool IsMobile { get; set; }
    public string Os { get; set; }
    public string Browser { get; set; }
}
