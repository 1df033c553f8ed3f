/*
 * Maps the EncLabExtSmk entity onto the enc_lab_ext_smks table for Entity Framework Core. Each row
 * links an EncLabExt id to a type and code pair, and the rows are identified by all three values
 * together.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class EncLabExtSmksModelBuilderExtensions
{
    public static void ConfigureEncLabExtSmks(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureEncLabExtSmks(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder,string tipoBinario)
    {
        modelBuilder.Entity<EncLabExtSmk>(entity =>
        {
            // The key is composite, so one EncLabExt id can appear many times as long as the type
            // and code pair differs each time; the key constraint is named pk_enc_lab_ext_smk.
            entity.HasKey(e => new { e.EncLesEncLeId, e.EncLesSmkTipo, e.EncLesSmkCod })
                .HasName("pk_enc_lab_ext_smk");

            entity.ToTable("enc_lab_ext_smks");

            entity.Property(e => e.EncLesEncLeId).HasColumnName("enc_les_enc_le_id");
            entity.Property(e => e.EncLesSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("enc_les_smk_tipo");
            // The code is a fixed-width char(8), so a five-character code is stored padded to
            // eight.
            entity.Property(e => e.EncLesSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("enc_les_smk_cod");
        });
    }
}
