/*
 * Holds two string fields, DtpCodigo and DstCodigo, both null until assigned.
 */
namespace Smart.Domain.Entities;

public class Dststip
{
    public string DtpCodigo { get; set; }
    public string DstCodigo { get; set; }
}
