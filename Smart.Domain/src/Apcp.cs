/*
 * Holds two string fields with no initializer, both null until assigned.
 */
namespace Smart.Domain.Entities;

public class Apcp
{
    public string ApcpFilialPraptorStrCod { get; set; }
    public string ApcpFilialPraptorLocCod { get; set; }
}
