/*
 * Cert is the one side of a one-to-many link with CertCfg: CertCfgs starts empty, and each CertCfg
 * points back to its Cert through CertCfgCertId and its navigation property.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Cert
{
    public int CertId { get; set; }

    public string CertNome { get; set; } = null!;

    public string? CertPin { get; set; }

    public string? CertAtivo { get; set; }

    public virtual ICollection<CertCfg> CertCfgs { get; set; } = new List<CertCfg>();
}
