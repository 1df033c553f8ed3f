using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Provides extension methods for configuring the <see cref="Cert"/> entity in the <see cref="Microsoft.EntityFrameworkCore.ModelBuilder"/>.
/// </summary>
/// <remarks>The <see cref="CertModelBuilderExtensions"/> class defines methods to configure the entity mapping for <see
/// cref="Cert"/> when building the Entity Framework Core model.<para/>
/// The overload that takes a binary column type is accepted for uniformity; this entity has no binary columns.</remarks>
public static class CertModelBuilderExtensions
{
    public static void ConfigureCert(this ModelBuilder modelBuilder)
    {
        // The binary type is forwarded but unused, because this entity has no binary columns.
        Configure(modelBuilder, "image");
    }
    public static void ConfigureCert(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cert>(entity =>
        {
            entity.HasKey(e => e.CertId).HasName("pk_cert");

            entity.ToTable("CERT");

            // No value-generation setting is given, so EF Core applies its default convention for
            // this integer-style key.
            entity.Property(e => e.CertId).HasColumnName("CERT_ID");
            entity.Property(e => e.CertNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CERT_NOME");
            // The PIN is stored as non-Unicode text of up to 100 characters. Non-ASCII characters
            // may not survive the code page.
            entity.Property(e => e.CertPin)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("CERT_PIN");
            // This is a one-character fixed flag, so the stored value is always exactly one
            // character.
            entity.Property(e => e.CertAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CERT_ATIVO");
        });
    }
}
