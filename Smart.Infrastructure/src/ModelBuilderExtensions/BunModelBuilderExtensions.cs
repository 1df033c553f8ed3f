/*
 * Maps the Bun entity onto the bun table for Entity Framework Core: a primary key on bun_cod named
 * bun_pk, plus a column name, width and type for each property. Both ConfigureBun overloads
 * forward to Configure, and the parameterless one passes "image". One of them must run while the
 * model is being built, before the context is first used, because EF Core builds the model once
 * and reuses it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BunModelBuilderExtensions
{
    public static void ConfigureBun(this ModelBuilder modelBuilder){
        Configure(modelBuilder, "image");
    }
    public static void ConfigureBun(this ModelBuilder modelBuilder, string tipoBinario){
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Bun>(entity =>
        {
            // Naming the key constraint bun_pk makes migrations and generated scripts use that
            // name instead of EF Core's default, PK_bun.
            entity.HasKey(e => e.BunCod).HasName("bun_pk");

            entity.ToTable("bun");

            // A max length of 3 with IsUnicode(false) and IsFixedLength() gives a fixed-width
            // non-Unicode column, char(3) on SQL Server. A shorter value such as "AB" is therefore
            // read back padded as "AB " in the string property.
            entity.Property(e => e.BunCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bun_cod");
            entity.Property(e => e.BunAbrev)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bun_abrev");
            entity.Property(e => e.BunBunCodCalc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bun_bun_cod_calc");
            entity.Property(e => e.BunCalc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bun_calc");
            entity.Property(e => e.BunFormato)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("bun_formato");
            // HasDefaultValue("S") makes the database supply "S". EF Core leaves the column out of
            // the INSERT while the property still holds its CLR default (null), so an entity saved
            // without a value gets "S", and an explicit null cannot be stored this way.
            entity.Property(e => e.BunIndSolicEstoque)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("bun_ind_solic_estoque");
            entity.Property(e => e.BunIndXChkBl)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bun_ind_x_chk_bl");
            entity.Property(e => e.BunNome)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("bun_nome");
            // decimal(6, 0) holds whole numbers only, from -999999 to 999999, so a fractional
            // ordering value loses its fraction.
            entity.Property(e => e.BunOrdem)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("bun_ordem");
            // decimal(10, 4) keeps four decimal places and up to six integer digits: 12.5 is
            // stored as 12.5000, and the largest value is 999999.9999.
            entity.Property(e => e.BunPercCaptaAjuste)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("bun_perc_capta_ajuste");
            entity.Property(e => e.BunStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bun_status");
            entity.Property(e => e.BunTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bun_tipo");
            entity.Property(e => e.BunUnmCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bun_unm_cod");
        });
    }
}
