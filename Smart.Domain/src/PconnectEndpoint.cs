namespace Smart.Domain.Entities;

public partial class PconnectEndpoint
{
    /// <summary>
    /// Maps an endpoint id to an optional path string.
    /// </summary>
    public string PconnectEndpointId { get; set; } = null!;

    public string? PconnectEndpointPath { get; set; }
}
