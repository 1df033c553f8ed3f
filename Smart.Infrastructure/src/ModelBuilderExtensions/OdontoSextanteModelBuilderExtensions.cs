/*
 * Maps OdontoSextante onto the odonto_sextante table. It sets a key supplied by the application, a
 * one-character status column and two foreign keys. As in the sibling classes, both
 * ConfigureOdontoSextante overloads delegate to Configure, and the parameterless one passes
 * "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoSextanteModelBuilderExtensions
{
    public static void ConfigureOdontoSextante(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureOdontoSextante(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Smart.Domain.Entities.OdontoSextante>(entity =>
        {
            entity.HasKey(e => e.OdontoSextanteCod).HasName("pk_odonto_sextante");
            entity.Property(e => e.HemiarcoCod).HasColumnName("HEMIARCO_COD");
            entity.Property(e => e.ArcadaCod).HasColumnName("ARCADA_COD");

            entity.ToTable("odonto_sextante");

            // Never generated by the database, so each new row needs its OdontoSextanteCod set in
            // code; otherwise every insert carries the type's default value and the second one
            // collides on pk_odonto_sextante.
            entity.Property(e => e.OdontoSextanteCod)
                .ValueGeneratedNever()
                .HasColumnName("odonto_sextante_cod");
            entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");
            entity.Property(e => e.SextanteCod).HasColumnName("sextante_cod");
            // Stored with the datetime column type instead of the provider's default mapping for
            // the property.
            entity.Property(e => e.SextanteDthr)
                .HasColumnType("datetime")
                .HasColumnName("sextante_dthr");
            // char(1) non-Unicode. EF does not trim longer strings, so values must be exactly one
            // character or the database rejects them.
            entity.Property(e => e.SextanteSituacao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sextante_situacao");

            // Both relationships use ClientSetNull, so only dependents EF is tracking get their
            // foreign key nulled when the principal is deleted.
            entity.HasOne(d => d.OdontoCodNavigation).WithMany(p => p.OdontoSextantes)
                .HasForeignKey(d => d.OdontoCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_odonto_sextante_odontograma");

            entity.HasOne(d => d.SextanteCodNavigation).WithMany(p => p.OdontoSextantes)
                .HasForeignKey(d => d.SextanteCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_odonto_sextante_hemiarco");
        });
    }
}
