/*
 * Maps the Pro entity onto the PRO table for Entity Framework Core, setting its key, column names,
 * SQL types and string lengths. Both ConfigurePro overloads delegate to Configure, the
 * parameterless one passing "image" as the binary type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class ProModelBuilderExtensions
    {
        /// <summary>
        /// Supplies "image" as the binary type when the caller gives none.
        /// </summary>
        public static void ConfigurePro(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Passes the caller's binary type through unchanged.
        /// </summary>
        public static void ConfigurePro(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Being an extension itself, this can also be called directly; it must run while the model
        /// is being built.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Pro>(entity =>
            {
                // Names the key constraint pk_pro, so the mapping matches that database name.
                entity.HasKey(e => e.ProCod).HasName("pk_pro");

                entity.ToTable("PRO");

                // Six digits with no scale caps codes at 999999.
                entity.Property(e => e.ProCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("PRO_COD");
                entity.Property(e => e.DtVersao)
                    .HasColumnType("datetime")
                    .HasColumnName("dt_versao");
                // Fixed length means stored values are padded to 10 characters.
                entity.Property(e => e.ProCbo)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("PRO_CBO");
                entity.Property(e => e.ProCodExterno)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("PRO_COD_EXTERNO");
                // One-character fixed-length flag column.
                entity.Property(e => e.ProDelLogica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("PRO_DEL_LOGICA");
                entity.Property(e => e.ProIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength().HasColumnName("pro_ind_verao");
                entity.Property(e => e.ProNome)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("PRO_NOME");
                entity.Property(e => e.ProNomeExtendido)
                    .HasMaxLength(150)
                    .IsUnicode(false)
                    .HasColumnName("PRO_NOME_EXTENDIDO");
                // Variable-length, non-Unicode, up to 20 characters.
                entity.Property(e => e.ProUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("pro_utc");
            });
        }
    }
}
