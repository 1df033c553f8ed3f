/*
 * CertParm links a CertParmPsvCod to a CertParmCertId through plain ints with no navigation
 * property, and adds an int parameter and an optional string value.
 */
namespace Smart.Domain.Entities;

public partial class CertParm
{
    public int CertParmId { get; set; }

    public int CertParmPsvCod { get; set; }

    public int CertParmCertId { get; set; }

    public int CertParmParam { get; set; }

    public string? CertParmValor { get; set; }
}
