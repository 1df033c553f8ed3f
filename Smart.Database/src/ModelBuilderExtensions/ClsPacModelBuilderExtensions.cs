/*
 * Maps ClsPac onto the "cls_pac" table, with a single-column key whose value the application
 * supplies and four three-character non-Unicode code columns. Both ConfigureClsPac overloads
 * forward to Configure, and the parameterless one passes "image" as the binary type name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class ClsPacModelBuilderExtensions
{
    public static void ConfigureClsPac(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureClsPac(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ClsPac>(entity =>
        {
            entity.HasKey(e => e.ClsPPacReg).HasName("cls_pac_pk");

            entity.ToTable("cls_pac");

            // ValueGeneratedNever stops EF treating the key as store-generated, so each new ClsPac
            // must carry its own cls_p_pac_reg value before it is saved; a duplicate value breaks
            // the cls_pac_pk constraint.
            entity.Property(e => e.ClsPPacReg)
                .ValueGeneratedNever()
                .HasColumnName("cls_p_pac_reg");
            // Each code column here is char(3) non-Unicode, so shorter codes are returned padded
            // with trailing spaces.
            entity.Property(e => e.ClsPCatCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cls_p_cat_cod");
            entity.Property(e => e.ClsPClsCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cls_p_cls_cod");
            entity.Property(e => e.ClsPTpCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cls_p_tp_cod");
            entity.Property(e => e.ClsPTpGrupo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cls_p_tp_grupo");
        });
    }
}
