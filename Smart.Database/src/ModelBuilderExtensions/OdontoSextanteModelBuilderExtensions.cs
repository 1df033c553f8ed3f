/*
 * Maps the OdontoSextante entity onto the odonto_sextante table for Entity Framework Core, linking
 * each row to one parent through OdontoCod and to another through SextanteCod. The two
 * ConfigureOdontoSextante overloads only forward to Configure, and the parameterless one supplies
 * "image". Configure registers the key, the columns and both relationships on the given
 * ModelBuilder, so it has to run while the model is being built.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

public static class OdontoSextanteModelBuilderExtensions
{
    public static void ConfigureOdontoSextante(this ModelBuilder modelBuilder)
    {
        // This unqualified call binds to this class's own Configure. Sibling classes in the
        // namespace declare the same signature, so callers outside the class must name it.
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOdontoSextante(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoSextante>(entity =>
        {
            entity.HasKey(e => e.OdontoSextanteCod).HasName("pk_odonto_sextante");

            entity.ToTable("odonto_sextante");

            // The database is never expected to create this key, so each new row needs
            // OdontoSextanteCod set before saving.
            entity.Property(e => e.OdontoSextanteCod)
                .ValueGeneratedNever()
                .HasColumnName("odonto_sextante_cod");
            entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");
            entity.Property(e => e.SextanteCod).HasColumnName("sextante_cod");
            entity.Property(e => e.SextanteDthr)
                .HasColumnType("datetime")
                .HasColumnName("sextante_dthr");
            entity.Property(e => e.SextanteSituacao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sextante_situacao");

            // ClientSetNull gives the constraint no cascading action. EF nulls OdontoCod only on
            // tracked dependents when their parent is deleted.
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
