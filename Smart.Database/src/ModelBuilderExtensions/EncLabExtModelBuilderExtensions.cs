/*
 * Maps the EncLabExt entity onto the ENC_LAB_EXT table for Entity Framework Core. Both
 * ConfigureEncLabExt overloads lead into Configure, and the parameterless one passes "image" as
 * tipoBinario. Configure registers the key, column names, lengths and types on the ModelBuilder,
 * so it has to run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class EncLabExtModelBuilderExtensions
{
    public static void ConfigureEncLabExt(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureEncLabExt(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder,string tipoBinario)
    {
        modelBuilder.Entity<EncLabExt>(entity =>
        {
            // The primary key is the single column EncLeId.
            entity.HasKey(e => e.EncLeId);

            entity.ToTable("ENC_LAB_EXT");

            // ValueGeneratedNever means the database does not supply the id, so the caller must
            // set EncLeId before inserting; an unset id is sent as its default value.
            entity.Property(e => e.EncLeId)
                .ValueGeneratedNever()
                .HasColumnName("ENC_LE_ID");
            entity.Property(e => e.EncLabExtOrp).HasColumnName("enc_lab_ext_orp");
            // Non-Unicode and fixed length give a char(3) column, so a two-character code is
            // stored padded to three characters.
            entity.Property(e => e.EncLeAtdStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ENC_LE_ATD_STR_COD");
            entity.Property(e => e.EncLeDescricao)
                .HasMaxLength(180)
                .IsUnicode(false)
                .HasColumnName("ENC_LE_DESCRICAO");
            // The column type is forced to datetime instead of the provider's default date-time
            // type.
            entity.Property(e => e.EncLeDthr)
                .HasColumnType("datetime")
                .HasColumnName("ENC_LE_DTHR");
            entity.Property(e => e.EncLeEmpCod).HasColumnName("ENC_LE_EMP_COD");
            entity.Property(e => e.EncLePrioridade)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("ENC_LE_PRIORIDADE");
            entity.Property(e => e.EncLePsvCod).HasColumnName("ENC_LE_PSV_COD");
            entity.Property(e => e.EncLeSolStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ENC_LE_SOL_STR_COD");
            entity.Property(e => e.EncLeStatus)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("ENC_LE_STATUS");
        });
    }
}
