/*
 * Five nullable fields: three integers plus the DEntrada and DSaida date-times; null means unset.
 */
namespace Smart.Domain.Entities;

public class Ina
{
    public int? InaPacReg { get; set; }
    public DateTime? InaDEntrada { get; set; }
    public int? InaPrvNum { get; set; }
    public int? InaNum { get; set; }
    public DateTime? InaDSaida { get; set; }
}
