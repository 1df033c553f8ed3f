/*
 * Maps the CepTit entity onto the CEP_TIT table for Entity Framework Core, declaring its primary
 * key, column names, lengths and types. Both ConfigureCepTit overloads forward to Configure, the
 * parameterless one supplying "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Smart.Database.Models;
using static Smart.Database.ModelBuilderExtensions.CepTitModelBuilderExtensions;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class CepTitModelBuilderExtensions
    {
        public static void ConfigureCepTit(this ModelBuilder modelBuilder)
        {
            // Passes the fixed value "image" as tipoBinario.
            Configure(modelBuilder, "image");
        }

        public static void ConfigureCepTit(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Calling this again for the same builder reuses the existing CepTit entity configuration
        /// rather than adding a second entity.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<CepTit>(entity =>
            {
                // Gives the key constraint an explicit name, cep_tit_pk.
                entity.HasKey(e => e.ChaveTipo).HasName("cep_tit_pk");

                entity.ToTable("CEP_TIT");

                // A non-Unicode, fixed-length column of length 3 becomes char(3) on SQL Server, so
                // shorter values come back space-padded: a stored "RU" reads back as "RU ".
                entity.Property(e => e.ChaveTipo)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("CHAVE_TIPO");
                entity.Property(e => e.AbrevTipo)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ABREV_TIPO");
                entity.Property(e => e.AbrevTipoBh)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ABREV_TIPO_BH");
                entity.Property(e => e.ChaveTipoSus)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("CHAVE_TIPO_SUS");
                // The only column that is not fixed-length text.
                entity.Property(e => e.DtVersao)
                    .HasColumnType("datetime")
                    .HasColumnName("dt_versao");
                // Holds exactly one character.
                entity.Property(e => e.LogTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LOG_TIPO");
                entity.Property(e => e.LogrPixpdq)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LOGR_PIXPDQ");
                // The widest text column, 30 characters.
                entity.Property(e => e.NomeTipo)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("NOME_TIPO");
            });
        }
    }
}
