/*
 * Maps the ImgPac entity onto table IMG_PAC, keyed by ImgPacPacReg together with ImgPacImgCod. It
 * adds two more numeric columns, a one-character flag that defaults to 'N', and a login text
 * column. Both ConfigureImgPac overloads pass their string on to Configure, which registers the
 * mapping through one ModelBuilder.Entity call.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class ImgPacModelBuilderExtensions
    {
        public static void ConfigureImgPac(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

        public static void ConfigureImgPac(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) =>
            modelBuilder.Entity<ImgPac>(entity =>
            {
                // The key column order follows the anonymous type, ImgPacPacReg first. One
                // ImgPacPacReg value can pair with many image codes, but each pair can appear only
                // once.
                entity.HasKey(e => new { e.ImgPacPacReg, e.ImgPacImgCod })
                    .HasName("img_pac_pk");

                entity.ToTable("IMG_PAC");

                entity.Property(e => e.ImgPacPacReg).HasColumnName("IMG_PAC_PAC_REG");

                entity.Property(e => e.ImgPacImgCod)
                    .HasColumnName("IMG_PAC_IMG_COD")
                    .HasColumnType("numeric(8, 0)");

                entity.Property(e => e.ImgPacCthNum).HasColumnName("IMG_PAC_CTH_NUM");

                entity.Property(e => e.ImgPacHspNum).HasColumnName("IMG_PAC_HSP_NUM");

                // The database supplies 'N' when a new row leaves this property at its CLR
                // default, because EF Core then omits the column from the INSERT.
                entity.Property(e => e.ImgPacIndRecep)
                    .IsUnicode(false)
                    .HasColumnName("IMG_PAC_IND_RECEP")
                    .HasMaxLength(1)
                    .HasDefaultValue("N")
                    .IsFixedLength();

                // The mixed-case column name is kept exactly as written. The column is
                // non-Unicode, variable length and at most 30 characters.
                entity.Property(e => e.UsiLogin)
                    .IsUnicode(false)
                    .HasColumnName("Usi_login")
                    .HasMaxLength(30);
            });
    }
}
