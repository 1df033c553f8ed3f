namespace Smart.Domain.Entities;

/// <summary>
/// One required integer, RclLcCad, that defaults to zero when unset.
/// </summary>
public class RclLocal
{
    public int RclLcCad { get; set; }
}
