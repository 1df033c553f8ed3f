/*
 * Maps the Ldf entity onto the ldf table, which is keyed by an eight-character code. The
 * parameterless ConfigureLdf passes "image" to Configure, and the other overload forwards its
 * argument. The columns mapped here all have fixed SQL types.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LdfModelBuilderExtensions
{
    public static void ConfigureLdf(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureLdf(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ldf>(entity =>
        {
            entity.HasKey(e => e.LdfSmk).HasName("ldf_pk");

            entity.ToTable("ldf");

            entity.Property(e => e.LdfSmk)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ldf_smk");

            // numeric(14, 0) holds whole numbers of up to 14 digits, so a larger value makes the
            // database reject the write with an overflow error.
            entity.Property(e => e.LdfTam)
                .HasColumnType("numeric(14, 0)")
                .HasColumnName("ldf_tam");

            entity.Property(e => e.LdfTipo)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ldf_tipo");

            // text is the legacy SQL Server large-text type, and no length limit is set here.
            entity.Property(e => e.LdfTxt)
                .HasColumnType("text")
                .HasColumnName("ldf_txt");
        });
    }
}
