/*
 * Maps the Odonto entity onto the odonto table for EF Core. Both ConfigureOdonto overloads lead
 * into Configure, which sets the key, the column names and types, and the database defaults in one
 * Entity<Odonto> block. The parameterless overload passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class OdontoModelBuilderExtensions
{
    public static void ConfigureOdonto(this ModelBuilder modelBuilder)
    {
        // This unqualified call binds to this class's own Configure, not to the same-named methods
        // in the other extension classes.
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOdonto(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {

        modelBuilder.Entity<Odonto>(entity =>
        {
            // HasName only fixes the primary key constraint name used when the schema is created
            // or migrated.
            entity.HasKey(e => e.OdontoCod).HasName("pk_odonto");

            entity.ToTable("odonto");

            // Because of ValueGeneratedNever, EF Core expects the caller to set OdontoCod before
            // insert. If it is left at its default, that value is sent as is, so a second such row
            // collides on the key.
            entity.Property(e => e.OdontoCod)
                .ValueGeneratedNever()
                .HasColumnName("odonto_cod");
            // With a store default of false, EF Core omits an unset false on insert and lets the
            // database fill it in, so the stored value is false either way.
            entity.Property(e => e.Deciduo)
                .HasDefaultValue(false)
                .HasColumnName("deciduo");
            // This pins the column type to datetime instead of the provider's default for the
            // property.
            entity.Property(e => e.OdontoDthr)
                .HasColumnType("datetime")
                .HasColumnName("odonto_dthr");
            entity.Property(e => e.DthrEncerramento)
                .HasColumnType("datetime")
                .HasColumnName("dthr_encerramento");
            entity.Property(e => e.OdontoHspNum).HasColumnName("odonto_hsp_num");
            entity.Property(e => e.OdontoPac).HasColumnName("odonto_pac");
            entity.Property(e => e.OdontoPossuiAparelho)
                .HasDefaultValue(false)
                .HasColumnName("odonto_possui_aparelho");
            entity.Property(e => e.OdontoPossuiContencao)
                .HasDefaultValue(false)
                .HasColumnName("odonto_possui_contencao");
            entity.Property(e => e.OdontoPsvCod).HasColumnName("odonto_psv_cod");
            // Holds a single character in a fixed-length, non-Unicode column.
            entity.Property(e => e.OdontoStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("odonto_status");
            entity.Property(e => e.ProteseTotalInferior)
                .HasDefaultValue(false)
                .HasColumnName("protese_total_inferior");
            entity.Property(e => e.ProteseTotalSuperior)
                .HasDefaultValue(false)
                .HasColumnName("protese_total_superior");
        });
    }
}
