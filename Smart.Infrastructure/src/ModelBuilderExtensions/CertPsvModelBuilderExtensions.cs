using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Provides extension methods for configuring the <see cref="CertPsv"/> entity in the <see cref="Microsoft.EntityFrameworkCore.ModelBuilder"/>.
/// </summary>
/// <remarks>The <see cref="CertPsvModelBuilderExtensions"/> class defines methods to configure the entity mapping for <see
/// cref="CertPsv"/> when building the Entity Framework Core model.<para/>
/// The overload that takes a binary column type is accepted for uniformity; this entity has no binary columns.</remarks>
public static class CertPsvModelBuilderExtensions
{
    public static void ConfigureCertPsv(this ModelBuilder modelBuilder)
    {
        // "image" is passed only for uniformity. This entity has no binary property.
        Configure(modelBuilder, "image");
    }
    public static void ConfigureCertPsv(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CertPsv>(entity =>
        {
            entity.HasKey(e => e.CertPsvId).HasName("pk_cert_psv");

            entity.ToTable("CERT_PSV");

            entity.Property(e => e.CertPsvId).HasColumnName("CERT_PSV_ID");
            // The service code and certificate id are plain columns. No relationship to CERT is
            // declared in this mapping.
            entity.Property(e => e.CertPsvPsvCod).HasColumnName("CERT_PSV_PSV_COD");
            entity.Property(e => e.CertPsvCertId).HasColumnName("CERT_PSV_CERT_ID");
            entity.Property(e => e.CertPsvPin)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("CERT_PSV_PIN");
            // The active flag is char(1), so stored values are exactly one character.
            entity.Property(e => e.CertPsvAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CERT_PSV_ATIVO");
            // decimal(14,4) keeps 4 fractional digits and at most 10 integer digits. For example,
            // 12.34567 is stored as 12.3457, and the largest value is 9999999999.9999.
            entity.Property(e => e.CertPsvAssWidth)
                .HasColumnType("decimal(14,4)")
                .HasColumnName("CERT_PSV_ASS_WIDTH");
            // The X and Y positions and the height use the same precision as the width, so
            // placement values round consistently.
            entity.Property(e => e.CertPsvAssPosXAss)
                .HasColumnType("decimal(14,4)")
                .HasColumnName("CERT_PSV_ASS_POS_X_ASS");
            entity.Property(e => e.CertPsvAssPosYAss)
                .HasColumnType("decimal(14,4)")
                .HasColumnName("CERT_PSV_ASS_POS_Y_ASS");
            entity.Property(e => e.CertPsvAssHeight)
                .HasColumnType("decimal(14,4)")
                .HasColumnName("CERT_PSV_ASS_HEIGHT");
        });
    }
}
