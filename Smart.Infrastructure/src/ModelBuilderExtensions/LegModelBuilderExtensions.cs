/*
 * Maps the Leg entity onto the leg table, which is keyed by a five-character code. ConfigureLeg
 * with no argument calls Configure with "image", and the overload that takes a string forwards it.
 * Most columns are short char flags or varchar text, and two indicator columns get the database
 * default "S".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LegModelBuilderExtensions
{
    public static void ConfigureLeg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureLeg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Leg>(entity =>
        {
            entity.HasKey(e => e.LegCod).HasName("leg_pk");

            entity.ToTable("leg");

            // This is a fixed char(5) key, so shorter codes are stored space-padded to five
            // characters. The value must be set before saving.
            entity.Property(e => e.LegCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("leg_cod");
            // Varchar columns like this one keep their values as written, unlike the fixed-length
            // char columns around them.
            entity.Property(e => e.LegChaveSline)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("leg_chave_sline");
            entity.Property(e => e.LegCodExterno)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("leg_cod_externo");
            entity.Property(e => e.LegDescr)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("leg_descr");
            entity.Property(e => e.LegIndPrint)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("leg_ind_print");
            // When this property is null on insert, EF Core omits the column and the database
            // writes "S". The same holds for LegIndWebLaudo below.
            entity.Property(e => e.LegIndSlineMreq)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("leg_ind_sline_mreq");
            entity.Property(e => e.LegIndWebLaudo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("leg_ind_web_laudo");
            entity.Property(e => e.LegSigla)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("leg_sigla");
            entity.Property(e => e.LegStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("leg_status");
            // This three-character code has the same char(3) shape as the lcs key.
            entity.Property(e => e.LegStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("leg_str_cod");
            entity.Property(e => e.LegTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("leg_tipo");
            // This is varchar(10), not fixed length, so unlike LegCod this code is not padded.
            entity.Property(e => e.LegWpdCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("leg_wpd_cod");
        });
    }
}
