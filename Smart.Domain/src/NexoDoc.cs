/*
 * Holds a NexoDoc record whose NexoDocPdf byte array is optional and null until assigned.
 */
namespace Smart.Domain.Entities;

public partial class NexoDoc
{
    public int NexoDocId { get; set; }

    public string NexoDocTipo { get; set; } = null!;

    public byte[]? NexoDocPdf { get; set; }
}
