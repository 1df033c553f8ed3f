/*
 * Maps the OgpSmk entity to the ogp_smk table for Entity Framework Core. It gives the entity a
 * three-part key and fixed-length, non-Unicode column types. Both ConfigureOgpSmk overloads route
 * to Configure, and the parameterless one passes "image" as the string argument.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OgpSmkModelBuilderExtensions
{
    public static void ConfigureOgpSmk(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOgpSmk(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OgpSmk>(entity =>
        {
            // A row is identified by OgpId, OgpSmkTipo and OgpSmkCod together, so two rows may
            // share one or two of these values but never all three; the constraint is named
            // pk_ogp_smk.
            entity.HasKey(e => new { e.OgpId, e.OgpSmkTipo, e.OgpSmkCod })
                .HasName("pk_ogp_smk");
            entity.Property(e => e.OdontoGrupoProcedimentoCod).HasColumnName("ODONTO_GRUPO_PROCEDIMENTO_COD");
            entity.Property(e => e.OdontoProcedimentoCod).HasColumnName("ODONTO_PROCEDIMENTO_COD");
            
            entity.ToTable("ogp_smk");
            
            entity.Property(e => e.OgpId)
                .HasColumnName("ogp_id");

            entity.Property(e => e.OgpSmkTipo)
                .HasMaxLength(1)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("ogp_smk_tipo");

            entity.Property(e => e.OgpSmkCod)
                .HasMaxLength(8)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("ogp_smk_cod");

            // When an insert leaves the status unset, the database supplies "S" as the
            // one-character value.
            entity.Property(e => e.OgpSmkStatus)
                .HasMaxLength(1)
                .IsFixedLength()
                .IsUnicode(false)
                .HasDefaultValue("S")
                .HasColumnName("ogp_smk_status");
        });
    }
}
