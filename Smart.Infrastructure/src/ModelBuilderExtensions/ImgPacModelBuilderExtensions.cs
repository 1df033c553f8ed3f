/*
 * Maps ImgPac onto IMG_PAC with a two-part key, column names and a char(1) flag that defaults to
 * "N". Both ConfigureImgPac overloads forward to Configure with a type string, mirroring the entry
 * points of the Img mapping.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ImgPacModelBuilderExtensions
{
    public static void ConfigureImgPac(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureImgPac(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ImgPac>(entity =>
        {
            // Composite key with one row per pair of ImgPacPacReg and ImgPacImgCod. The image code
            // keeps numeric(8, 0), like IMG_COD.
            entity.HasKey(e => new { e.ImgPacPacReg, e.ImgPacImgCod }).HasName("img_pac_pk");
            entity.ToTable("IMG_PAC");
            entity.Property(e => e.ImgPacPacReg).HasColumnName("IMG_PAC_PAC_REG");
            entity.Property(e => e.ImgPacImgCod).HasColumnType("numeric(8, 0)");
            entity.Property(e => e.ImgPacImgCod).HasColumnName("IMG_PAC_IMG_COD");
            entity.Property(e => e.ImgPacCthNum).HasColumnName("IMG_PAC_CTH_NUM");
            entity.Property(e => e.ImgPacHspNum).HasColumnName("IMG_PAC_HSP_NUM");
            // A null value on insert is left out, so the database default "N" applies.
            entity.Property(e => e.ImgPacIndRecep)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .IsFixedLength(true);
            entity.Property(e => e.ImgPacIndRecep).HasColumnName("IMG_PAC_IND_RECEP");
            // varchar(30) is set in a single chain together with its mixed-case column name,
            // Usi_login.
            entity.Property(e => e.UsiLogin)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("Usi_login");
        });
    }
}
