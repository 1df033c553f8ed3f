/*
 * Maps the SscSmkFree entity onto the SSC_SMK_FREE table for Entity Framework Core, declaring a
 * two-column key and fixed-width codes. The ConfigureSscSmkFree overloads forward to Configure,
 * which has to be called while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class SscSmkFreeModelBuilderExtensions
{
    public static void ConfigureSscSmkFree(this ModelBuilder modelBuilder)
        => Configure(modelBuilder, "image");

    public static void ConfigureSscSmkFree(this ModelBuilder modelBuilder, string tipoBinario)
        => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<SscSmkFree>(entity =>
        {
            // This is a composite key, so a row is identified by the pair of type and code, and
            // the same code may appear once under each type. The order of the members in the
            // anonymous object sets the order of the key's columns.
            entity.HasKey(e => new { e.SmkTipo, e.SmkCod });

            entity.ToTable("SSC_SMK_FREE");

            entity.Property(e => e.SmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("SMK_TIPO");

            entity.Property(e => e.SmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("SMK_COD");

            entity.Property(e => e.SmkAtrNum)
                .HasColumnName("SMK_ATR_NUM");

            entity.Property(e => e.SmkDscCod)
                .HasColumnName("SMK_DSC_COD");

            entity.Property(e => e.SmkPrdFree)
                .HasColumnName("SMK_PRD_FREE");

            entity.Property(e => e.SmkQtdFree)
                .HasColumnName("SMK_QTD_FREE");
        });
    }
}
