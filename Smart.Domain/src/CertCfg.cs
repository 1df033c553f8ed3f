/*
 * Each CertCfg belongs to one Cert: CertCfgCertId holds that Cert's id, and CertCfgCertNavigation
 * holds the loaded object.
 */
namespace Smart.Domain.Entities;

public partial class CertCfg
{
    public int CertCfgId { get; set; }

    public int CertCfgCertId { get; set; }

    public string? CertCfgParam { get; set; }

    public string? CertCfgDefault { get; set; }

    /// <summary>
    /// Declared non-nullable but initialized with null!, so it is null until it is set or loaded.
    /// </summary>
    public virtual Cert CertCfgCertNavigation { get; set; } = null!;
}
