/*
 * Maps the Bvi entity onto the bvi table for Entity Framework Core, with bvi_cod as a
 * five-character primary key named bvi_pk and explicit widths for the text and decimal columns.
 * ConfigureBvi() forwards "image" and ConfigureBvi(string) forwards its argument to Configure,
 * which registers the mapping on the ModelBuilder.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BviModelBuilderExtensions
{
    public static void ConfigureBvi(this ModelBuilder modelBuilder){
        Configure(modelBuilder, "image");
    }
    public static void ConfigureBvi(this ModelBuilder modelBuilder, string tipoBinario){
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// The overloads call this as a plain static method, so the call binds to this class's
    /// Configure. Sibling classes in the same namespace declare a Configure with the same
    /// signature, so calling it in extension form would be ambiguous.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Bvi>(entity =>
        {
            entity.HasKey(e => e.BviCod).HasName("bvi_pk");

            entity.ToTable("bvi");

            entity.Property(e => e.BviCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bvi_cod");
            entity.Property(e => e.BviAbrev)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bvi_abrev");
            // bvi_cod_tiss is fixed at two characters, so a one-character code is stored padded
            // with a space.
            entity.Property(e => e.BviCodTiss)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bvi_cod_tiss");
            entity.Property(e => e.BviIndTermino)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bvi_ind_termino");
            entity.Property(e => e.BviNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bvi_nome");
            // decimal(6, 0) accepts whole numbers only, up to six digits.
            entity.Property(e => e.BviOrdem)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("bvi_ordem");
            entity.Property(e => e.BviStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bvi_status");
        });
    }
}
