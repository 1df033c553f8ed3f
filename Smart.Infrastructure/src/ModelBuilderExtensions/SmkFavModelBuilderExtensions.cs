/*
 * Maps SmkFav onto the SMK_FAV table, whose composite key ties a user login to an Smk type and
 * code. Both ConfigureSmkFav overloads lead to Configure, and the no-argument one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class SmkFavModelBuilderExtensions
    {
        public static void ConfigureSmkFav(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureSmkFav(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<SmkFav>(entity =>
            {
                // Each (login, type, code) triple may appear only once, so a login can hold a
                // given type and code a single time. The constraint is named smk_fav_pk, while the
                // table name is upper case.
                entity.HasKey(e => new { e.SmkFavUsrLogin, e.SmkFavSmkTipo, e.SmkFavSmkCod })
                    .HasName("smk_fav_pk");

                entity.ToTable("SMK_FAV");

                // This column is char(10), so logins shorter than ten characters are stored padded
                // with spaces, which matters when comparing the values read back.
                entity.Property(e => e.SmkFavUsrLogin)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("SMK_FAV_USR_LOGIN");
                entity.Property(e => e.SmkFavSmkTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("SMK_FAV_SMK_TIPO");
                entity.Property(e => e.SmkFavSmkCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("SMK_FAV_SMK_COD");
            });
        }
    }
}
