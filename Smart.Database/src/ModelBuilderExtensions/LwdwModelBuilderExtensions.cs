/*
 * Maps the Lwdw entity onto the LWDW table for Entity Framework Core, with a three-part key,
 * fixed-width smk columns and explicit datetime and text types. Both ConfigureLwdw overloads
 * forward to Configure, and the parameterless one passes "image".
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class LwdwModelBuilderExtensions
    {
        public static void ConfigureLwdw(this ModelBuilder modelBuilder, string tipoBinario) { Configure(modelBuilder, tipoBinario); }
        public static void ConfigureLwdw(this ModelBuilder modelBuilder) { Configure(modelBuilder, "image"); }

        public static void Configure(this ModelBuilder modelBuilder, String tipoBinario) {
            modelBuilder.Entity<Lwdw>(entity =>
            {
                // The key order is tipo, cod, num, and a row is unique only on all three, so
                // several numbered rows can share one smk pair.
                entity.HasKey(e => new { e.LwdwSmkTipo, e.LwdwSmkCod, e.LwdwNum })
                    .HasName("LWDW_PK");

                entity.ToTable("LWDW");

                entity.Property(e => e.LwdwSmkTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("lwdw_smk_tipo");

                entity.Property(e => e.LwdwSmkCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("lwdw_smk_cod");

                entity.Property(e => e.LwdwNum).HasColumnName("lwdw_num");

                // The explicit datetime type overrides the SQL Server provider's default datetime2
                // mapping for DateTime.
                entity.Property(e => e.LwdwDthrRegistro)
                    .HasColumnType("datetime")
                    .HasColumnName("lwdw_dthr_registro");

                entity.Property(e => e.LwdwSyntax)
                    .HasColumnType("text")
                    .HasColumnName("lwdw_syntax");
            });
        }
    }
}
