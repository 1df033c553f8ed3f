/*
 * Maps the AtlGrpSmk entity onto atl_grp_smk with a three-part composite key. The
 * ConfigureAtlGrpSmk overloads forward to Configure, and the parameterless one supplies "image".
 * Every column is fixed-length and non-Unicode.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AtlGrpSmkModelBuilderExtensions
    {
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
                // A row is identified only by GrpCod, SmkCod and SmkTipo together, so one group
                // and code pair can appear once for each SmkTipo value.
                entity.HasKey(e => new { e.GrpCod, e.SmkCod, e.SmkTipo })
                    .HasName("pk_atl_grp_smk");

                entity.ToTable("atl_grp_smk");

                // IsFixedLength with length 3 yields a fixed char-style column, so a shorter value
                // such as "AB" is stored padded with a trailing space.
                entity.Property(e => e.GrpCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("grp_cod");

                entity.Property(e => e.SmkCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("smk_cod");

                entity.Property(e => e.SmkTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("smk_tipo");
            });
        }
    }
}
