/*
 * Maps the Cab entity onto the cab table for Entity Framework Core around a four-column composite
 * key named cab_pk. The key parts are fixed non-Unicode strings. CabTexto has no length, and the
 * date and id columns keep the types EF infers from their CLR properties. ConfigureCab forwards to
 * Configure and defaults tipoBinario to "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CabModelBuilderExtensions {

    public static void ConfigureCab (this ModelBuilder modelBuilder) {
        Configure (modelBuilder, "image");
    }

    public static void ConfigureCab (this ModelBuilder modelBuilder, string tipoBinario) {
        Configure (modelBuilder, tipoBinario);
    }

    public static void Configure (this ModelBuilder modelBuilder, string tipoBinario) {

        modelBuilder.Entity<Cab> (entity => {
            // The order CabTipo, CabStrCod, CabNome, CabBanda fixes the column order of the cab_pk
            // constraint. Lookups by key take values in this same order, e.g. Find(tipo, str,
            // nome, banda).
            entity.HasKey (e => new
            {
                e.CabTipo,
                e.CabStrCod,
                e.CabNome,
                e.CabBanda
            }).HasName ("cab_pk");

            entity.ToTable ("cab");

            entity.Property (e => e.CabTipo)
                .HasMaxLength (3)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("cab_tipo");
            entity.Property (e => e.CabStrCod)
                .HasMaxLength (3)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("cab_str_cod");
            entity.Property (e => e.CabNome)
                .HasMaxLength (25)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("cab_nome");
            entity.Property (e => e.CabBanda)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("cab_banda");
            // No column type is given, so EF maps this column from the property's CLR type.
            entity.Property (e => e.CabDthrUltAlter)
                .HasColumnName ("cab_dthr_ult_alter");
            entity.Property (e => e.CabId).HasColumnName ("cab_id");
            entity.Property (e => e.CabPplId).HasColumnName ("cab_ppl_id");
            // With no HasMaxLength, this text column is unbounded and non-Unicode.
            entity.Property (e => e.CabTexto)
                .IsUnicode (false)
                .HasColumnName ("cab_texto");
            entity.Property (e => e.CabUsrLogin)
                .HasMaxLength (10)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("cab_usr_login");
        });
    }
}
