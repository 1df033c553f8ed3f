/*
 * Maps the Leg entity onto the table "leg" for Entity Framework Core. It sets up a five-character
 * fixed key and a set of descriptive and flag columns, two of which default to "S" in the
 * database. Both ConfigureLeg overloads forward to Configure, and the parameterless one passes
 * "image". Every column is non-Unicode. Fixed-length columns pad shorter values with trailing
 * spaces, while the others keep their real length.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class LegModelBuilderExtensions
    {
        /// <summary>
        /// This overload has no binary type argument and supplies "image".
        /// </summary>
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
                // The primary key is the single column leg_cod, and its constraint is named
                // "leg_pk".
                entity.HasKey(e => e.LegCod).HasName("leg_pk");

                entity.ToTable("leg");

                entity.Property(e => e.LegCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("leg_cod");
                // LegChaveSline is not fixed-length, so a 10-character value is stored as 10
                // characters rather than padded to 40.
                entity.Property(e => e.LegChaveSline)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("leg_chave_sline");
                entity.Property(e => e.LegCodExterno)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("leg_cod_externo");
                // LegDescr is fixed-length, unlike LegSigla below, so a short description is read
                // back padded to 40 characters, and comparisons in code may need trimming.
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
                // If this property is left null on insert, EF omits it and the database stores
                // "S". The same rule applies to LegIndWebLaudo.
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
                // LegStrCod is a fixed three-character code. LegWpdCod below is variable-length
                // with up to 10 characters.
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
                entity.Property(e => e.LegWpdCod)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("leg_wpd_cod");
            });
        }
    }
}
