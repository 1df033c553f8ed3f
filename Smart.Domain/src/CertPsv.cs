/*
 * CertPsv links a CertPsvPsvCod to a CertPsvCertId through plain ints. It adds an optional PIN
 * string, an optional active string, and four nullable decimals for a width, a height and an X and
 * Y position.
 */
namespace Smart.Domain.Entities;

public partial class CertPsv
{
    public int CertPsvId { get; set; }

    public int CertPsvPsvCod { get; set; }

    public int CertPsvCertId { get; set; }

    public string? CertPsvPin { get; set; }

    public string? CertPsvAtivo { get; set; }

    public decimal? CertPsvAssWidth { get; set; }

    public decimal? CertPsvAssPosXAss { get; set; }

    public decimal? CertPsvAssPosYAss { get; set; }

    public decimal? CertPsvAssHeight { get; set; }
}
