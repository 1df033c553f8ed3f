/*
 * Maps the EncLabExtSmk entity to the enc_lab_ext_smks table, which has a three-column composite
 * key made of fixed-width code columns. Both ConfigureEncLabExtSmks overloads hand off to
 * Configure, which holds the whole mapping.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<EncLabExtSmk>(entity =>
        {
            // Member order here sets the primary key column order, and a row is unique only by all
            // three values together, so the same type and code pair can repeat under different
            // ids.
            entity.HasKey(e => new { e.EncLesEncLeId, e.EncLesSmkTipo, e.EncLesSmkCod })
                .HasName("pk_enc_lab_ext_smk");

            entity.ToTable("enc_lab_ext_smks");

            entity.Property(e => e.EncLesEncLeId).HasColumnName("enc_les_enc_le_id");
            entity.Property(e => e.EncLesSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("enc_les_smk_tipo");
            entity.Property(e => e.EncLesSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("enc_les_smk_cod");
        });
    }
}
