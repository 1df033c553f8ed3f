using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Prescricao
{
    /// <summary>
    /// Serializes this two-state result to JSON by member name rather than by number.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum SituacaoIniciarApm
    {
        Nova,
        ExisteEmAberto
    }
}
