/*
 * Holds three nullable int fields with no logic.
 */
namespace Smart.Domain.Entities;

public class Alta
{
    public int? AltaPacReg { get; set; }
    public int? AltaHspNum { get; set; }
    public int? AltaUltNumIp { get; set; }
}
