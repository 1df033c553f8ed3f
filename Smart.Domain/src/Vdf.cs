/*
 * Pairs an int, VdfPacReg, with optional text in VdfTxt, with no logic.
 */
namespace Smart.Domain.Entities;

public class Vdf
{
    public int VdfPacReg { get; set; }

    public string? VdfTxt { get; set; }
}
