/*
 * Maps the Pro entity onto the PRO table for Entity Framework Core, setting its key, column names,
 * SQL types and lengths. Both ConfigurePro overloads forward to Configure, and the parameterless
 * one supplies "image" as tipoBinario. Configure registers everything in one Entity<Pro> call, so
 * it has to run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class ProModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless entry point, equivalent to calling ConfigurePro(modelBuilder, "image").
        /// </summary>
        public static void ConfigurePro(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigurePro(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Pro>(entity =>
            {
                // Names the primary key constraint pk_pro, so the schema uses that exact name
                // rather than a generated one.
                entity.HasKey(e => e.ProCod).HasName("pk_pro");

                entity.ToTable("PRO");

                // numeric(6, 0) stores whole numbers of up to six digits, so codes run up to
                // 999999.
                entity.Property(e => e.ProCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("PRO_COD");
                entity.Property(e => e.DtVersao)
                    .HasColumnType("datetime")
                    .HasColumnName("dt_versao");
                // A fixed length with non-Unicode storage gives a char(10) column, so shorter
                // values come back padded with spaces.
                entity.Property(e => e.ProCbo)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("PRO_CBO");
                entity.Property(e => e.ProCodExterno)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("PRO_COD_EXTERNO");
                entity.Property(e => e.ProDelLogica)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PRO_DEL_LOGICA");
                // Column names are matched exactly as written, so the lower-case names here must
                // match the schema's own spelling.
                entity.Property(e => e.ProIndVerao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pro_ind_verao");
                entity.Property(e => e.ProNome)
                    .IsFixedLength()
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("PRO_NOME");
                entity.Property(e => e.ProNomeExtendido)
                    .HasMaxLength(150)
                    .IsUnicode(false)
                    .HasColumnName("PRO_NOME_EXTENDIDO");
                // A variable-length column of up to 20 characters, so, unlike the fixed-length
                // columns above, values are not padded.
                entity.Property(e => e.ProUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("pro_utc");
            });
        }
    }
}
