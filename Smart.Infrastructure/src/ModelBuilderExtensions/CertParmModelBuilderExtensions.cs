using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Provides extension methods for configuring the <see cref="CertParm"/> entity in the <see cref="Microsoft.EntityFrameworkCore.ModelBuilder"/>.
/// </summary>
/// <remarks>The <see cref="CertParmModelBuilderExtensions"/> class defines methods to configure the entity mapping for <see
/// cref="CertParm"/> when building the Entity Framework Core model.<para/>
/// The overload that takes a binary column type is accepted for uniformity; this entity has no binary columns.</remarks>
public static class CertParmModelBuilderExtensions
{
    public static void ConfigureCertParm(this ModelBuilder modelBuilder)
    {
        // "image" is passed only for uniformity. Nothing here uses a binary type.
        Configure(modelBuilder, "image");
    }
    public static void ConfigureCertParm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CertParm>(entity =>
        {
            entity.HasKey(e => e.CertParmId).HasName("pk_cert_parm");

            entity.ToTable("CERT_PARM");

            // The certificate, service code and parameter columns are mapped as plain scalars. No
            // navigation or foreign-key constraint is configured in this mapping.
            entity.Property(e => e.CertParmId).HasColumnName("CERT_PARM_ID");
            entity.Property(e => e.CertParmPsvCod).HasColumnName("CERT_PARM_PSV_COD");
            entity.Property(e => e.CertParmCertId).HasColumnName("CERT_PARM_CERT_ID");
            // No length or Unicode setting is given, so the column type follows the property's CLR
            // type by convention.
            entity.Property(e => e.CertParmParam).HasColumnName("CERT_PARM_PARAM");
            // Values are limited to 250 non-Unicode characters. Longer values fail on save.
            entity.Property(e => e.CertParmValor)
                .HasMaxLength(250)
                .IsUnicode(false)
                .HasColumnName("CERT_PARM_VALOR");
        });
    }
}
