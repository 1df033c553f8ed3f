/*
 * Maps the Bun entity onto the bun table for Entity Framework Core, giving each listed property an
 * explicit column name and storage shape: fixed or variable-length non-Unicode strings, two
 * decimals and one database default. Both ConfigureBun overloads forward to Configure, and the
 * parameterless one supplies "image" as tipoBinario. Only the ModelBuilder it is handed changes,
 * so it takes effect when called while the context builds its model.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class BunModelBuilderExtensions {

    /// <summary>
    /// Overload for callers with no binary type to pass; it forwards "image".
    /// </summary>
    public static void ConfigureBun (this ModelBuilder modelBuilder) {
        Configure (modelBuilder, "image");
    }

    public static void ConfigureBun (this ModelBuilder modelBuilder, string tipoBinario) {
        Configure (modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Entity&lt;Bun&gt; finds or adds the Bun entity type and runs the lambda on it, so a repeated
    /// call sets the same facets again rather than creating a second mapping.
    /// </summary>
    public static void Configure (this ModelBuilder modelBuilder, string tipoBinario) {

        modelBuilder.Entity<Bun> (entity => {
            entity.HasKey (e => e.BunCod).HasName ("bun_pk");

            entity.ToTable ("bun");

            // HasMaxLength(3) with IsFixedLength and IsUnicode(false) gives a three-character,
            // single-byte fixed column; where the database pads fixed columns, a code "AB" comes
            // back as "AB " and no longer equals the unpadded string in memory.
            entity.Property (e => e.BunCod)
                .HasMaxLength (3)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bun_cod");
            entity.Property (e => e.BunAbrev)
                .HasMaxLength (20)
                .IsUnicode (false)
                .HasColumnName ("bun_abrev");
            entity.Property (e => e.BunBunCodCalc)
                .HasMaxLength (3)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bun_bun_cod_calc");
            entity.Property (e => e.BunCalc)
                .HasMaxLength (3)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bun_calc");
            entity.Property (e => e.BunFormato)
                .HasMaxLength (30)
                .IsUnicode (false)
                .HasColumnName ("bun_formato");
            // Sets "S" as the column default: an insert that leaves this property null omits the
            // column, so the database supplies "S".
            entity.Property (e => e.BunIndSolicEstoque)
                .HasMaxLength (1)
                .IsUnicode (false)
                .HasDefaultValue ("S")
                .IsFixedLength ()
                .HasColumnName ("bun_ind_solic_estoque");
            entity.Property (e => e.BunIndXChkBl)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bun_ind_x_chk_bl");
            entity.Property (e => e.BunNome)
                .HasMaxLength (100)
                .IsUnicode (false)
                .HasColumnName ("bun_nome");
            // Six digits and no scale, so only whole numbers up to 999999 fit.
            entity.Property (e => e.BunOrdem)
                .HasColumnType ("decimal(6, 0)")
                .HasColumnName ("bun_ordem");
            // Ten digits with four after the point, so the largest value is 999999.9999.
            entity.Property (e => e.BunPercCaptaAjuste)
                .HasColumnType ("decimal(10, 4)")
                .HasColumnName ("bun_perc_capta_ajuste");
            entity.Property (e => e.BunStatus)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bun_status");
            entity.Property (e => e.BunTipo)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bun_tipo");
            entity.Property (e => e.BunUnmCod)
                .HasMaxLength (8)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bun_unm_cod");
        });
    }
}
