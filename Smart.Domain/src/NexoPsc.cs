/*
 * Holds a NexoPsc record. NexoPscJson is a required string that is null until set, and it sits
 * beside an optional NexoPscJsonBlob byte array. Nothing here keeps the two consistent.
 */
namespace Smart.Domain.Entities;

public partial class NexoPsc
{
    public int NexoPscId { get; set; }

    public string NexoPscSts { get; set; } = null!;

    public string NexoPscModal { get; set; } = null!;

    public string NexoPscReferencia { get; set; } = null!;

    public int NexoPscPacReg { get; set; }

    public int NexoPscPsvCod { get; set; }

    public string NexoPscJson { get; set; } = null!;

    public string? NexoPscAssdigital { get; set; }

    public byte[]? NexoPscJsonBlob { get; set; }
}
