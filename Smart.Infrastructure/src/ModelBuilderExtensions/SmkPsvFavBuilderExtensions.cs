/*
 * Maps the SmkPsvFav entity to the smk_psv_fav table in the EF Core model; both ConfigureSmkPsvFav
 * overloads delegate to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class SmkPsvFavBuilderExtensions
{
    public static void ConfigureSmkPsvFav(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureSmkPsvFav(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<SmkPsvFav>(entity =>
        {
            // Three-part composite key, so a row is identified only by the full PsvCod, SmkCod and
            // SmkTipo combination.
            entity.HasKey(e => new { e.PsvCod, e.SmkCod, e.SmkTipo }).HasName("PK__smk_psv___22E06AB19213ED4F");
            entity.Property(e => e.SmkPosicao).HasColumnName("SMK_POSICAO");
            entity.ToTable("smk_psv_fav");

            entity.Property(e => e.PsvCod).HasColumnName("psv_cod");
            // Fixed length, non-Unicode and max 8 together give an eight-character char column, as
            // on SQL Server.
            entity.Property(e => e.SmkCod).IsFixedLength().HasMaxLength(8).IsUnicode(false).HasColumnName("smk_cod");
            entity.Property(e => e.SmkTipo).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("smk_tipo");
        });
    }
}
