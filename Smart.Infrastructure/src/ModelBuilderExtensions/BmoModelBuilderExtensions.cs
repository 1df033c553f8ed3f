/*
 * Maps the Bmo entity onto the bmo table for Entity Framework Core, keyed by the five-character
 * BmoCod. Both ConfigureBmo overloads delegate to Configure, and the parameterless one passes
 * "image" as tipoBinario. Configure sets the key, table and columns in one Entity<Bmo> call.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BmoModelBuilderExtensions
{
    public static void ConfigureBmo(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureBmo(this ModelBuilder modelBuilder, string tipoBinario) =>
        Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Bmo>(entity =>
        {
            entity.HasKey(e => e.BmoCod)
                .HasName("bmo_pk");
            // Fluent calls inside the block do not depend on their order, so this mapping applies
            // to the bmo table even though ToTable comes later. No type or length is set, so the
            // column follows EF Core conventions for the property's type.
            entity.Property(e => e.BmoNomeAssin).HasColumnName("BMO_NOME_ASSIN");

            entity.ToTable("bmo");

            entity.Property(e => e.BmoCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("bmo_cod");

            entity.Property(e => e.BmoAbrev)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bmo_abrev");

            entity.Property(e => e.BmoNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bmo_nome");

            // decimal(6, 0) holds whole numbers only, from -999999 to 999999.
            entity.Property(e => e.BmoOrdem)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("bmo_ordem");
            entity.Property(e => e.BmoStatus)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("bmo_status");
        });
    }
}
