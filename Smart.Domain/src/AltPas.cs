/*
 * Holds two nullable fields: an int id and a date-time.
 */
namespace Smart.Domain.Entities;

public class AltPas
{
    public int? AltPasIId { get; set; }
    public DateTime? AltPasDth { get; set; }
}
