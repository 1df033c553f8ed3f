/*
 * Maps Cnt onto the "cnt" table, with one row for each type and series pair and a number stored
 * alongside. ConfigureCnt forwards to Configure in the same way as the sibling classes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CntModelBuilderExtensions
{
    public static void ConfigureCnt(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCnt(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cnt>(entity =>
        {
            // The key pairs the three-character type with the series, so a type can repeat across
            // series but each pair can occur only once.
            entity.HasKey(e => new { e.CntTipo, e.CntSerie }).HasName("pk_cnt");

            entity.ToTable("cnt");

            entity.Property(e => e.CntTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cnt_tipo");
            // Because this column is part of a composite key, EF does not mark it store-generated
            // by convention, so the caller sets it.
            entity.Property(e => e.CntSerie).HasColumnName("cnt_serie");
            entity.Property(e => e.CntNum).HasColumnName("cnt_num");
        });
    }
}
