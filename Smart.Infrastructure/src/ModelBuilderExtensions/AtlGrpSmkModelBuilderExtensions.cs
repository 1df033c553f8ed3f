/*
 * Maps the AtlGrpSmk entity onto the atl_grp_smk table with a three-part primary key and three
 * fixed-length, non-Unicode code columns. Both ConfigureAtlGrpSmk overloads route to Configure,
 * which holds the whole mapping.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AtlGrpSmkModelBuilderExtensions
{
    /// <summary>
    /// Supplies "image" as the tipoBinario value when the caller gives none.
    /// </summary>
    public static void ConfigureAtlGrpSmk(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureAtlGrpSmk(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<AtlGrpSmk>(entity =>
        {
            // A row is identified only by the three codes together, so the same GrpCod may repeat
            // with different SmkCod or SmkTipo values.
            entity.HasKey(e => new { e.GrpCod, e.SmkCod, e.SmkTipo })
            .HasName("pk_atl_grp_smk");

            entity.ToTable("atl_grp_smk");

            // The three columns are fixed-length, non-Unicode text of 3, 8 and 1 characters.
            entity.Property(e => e.GrpCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasColumnName("grp_cod");
            entity.Property(e => e.SmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasColumnName("smk_cod");
            entity.Property(e => e.SmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasColumnName("smk_tipo");
        });
    }
}
