/*
 * Holds two string fields, both null until assigned.
 */
namespace Smart.Domain.Entities;

public class BulTab
{
    public string BulCod { get; set; }
    public string BulPlu { get; set; }
}
