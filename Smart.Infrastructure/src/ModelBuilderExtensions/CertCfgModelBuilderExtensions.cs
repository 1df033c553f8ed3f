using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Provides extension methods for configuring the <see cref="CertCfg"/> entity in the <see cref="Microsoft.EntityFrameworkCore.ModelBuilder"/>.
/// </summary>
/// <remarks>The <see cref="CertCfgModelBuilderExtensions"/> class defines methods to configure the entity mapping for <see
/// cref="CertCfg"/> when building the Entity Framework Core model.<para/>
/// The overload that takes a binary column type is accepted for uniformity; this entity has no binary columns.</remarks>
public static class CertCfgModelBuilderExtensions
{
    public static void ConfigureCertCfg(this ModelBuilder modelBuilder)
    {
        // "image" is passed only to keep the signature uniform. This entity has no binary
        // property.
        Configure(modelBuilder, "image");
    }
    public static void ConfigureCertCfg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CertCfg>(entity =>
        {
            entity.HasKey(e => e.CertCfgId).HasName("pk_cert_cfg");

            entity.ToTable("CERT_CFG");

            // No value-generation setting is given, so EF Core applies its default convention for
            // this key type.
            entity.Property(e => e.CertCfgId)
                .HasColumnName("CERT_CFG_ID");
            // This column is the foreign key used by the relationship configured below.
            entity.Property(e => e.CertCfgCertId).HasColumnName("CERT_CFG_CERT_ID");
            entity.Property(e => e.CertCfgParam)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("CERT_CFG_PARAM");
            entity.Property(e => e.CertCfgDefault)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("CERT_CFG_DEFAULT");

            // Each configuration row points to one certificate, and the certificate exposes its
            // rows through CertCfgs. The constraint name must match the database's existing
            // foreign key.
            entity.HasOne(d => d.CertCfgCertNavigation).WithMany(p => p.CertCfgs)
                .HasForeignKey(d => d.CertCfgCertId)
                .HasConstraintName("cert_cfg_cert_fk");
        });
    }
}
