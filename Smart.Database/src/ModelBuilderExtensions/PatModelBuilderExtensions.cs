/*
 * Maps the Pat entity onto the PAT table for Entity Framework Core, setting its key, column names,
 * lengths and defaults. Both ConfigurePat overloads hand off to Configure, which registers the
 * whole mapping in one Entity<Pat> call on the builder passed in. It has to run while the model is
 * being built, usually from a context's OnModelCreating, before any query or save touches Pat.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class PatModelBuilderExtensions
    {
        /// <summary>
        /// Supplies "image" as the binary type name, so this gives the same mapping as calling the
        /// other overload with "image".
        /// </summary>
        public static void ConfigurePat(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// The binary type name is passed on unchanged to Configure.
        /// </summary>
        public static void ConfigurePat(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Entity&lt;Pat&gt; gets or creates the one Pat entity type, so calling this twice on the
        /// same builder reapplies the same settings instead of adding a second mapping.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Pat>(entity =>
            {
                // PatCod alone forms the key, so each three-character code identifies one row, and
                // pk_pat is the constraint name used when EF creates the schema.
                entity.HasKey(e => e.PatCod)
                    .HasName("pk_pat");

                entity.ToTable("PAT");

                // Fixed length with IsUnicode(false) gives a non-Unicode char(3) column on SQL
                // Server, so a shorter code such as "AB" is stored and read back as "AB ".
                entity.Property(e => e.PatCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("PAT_COD");

                // Only the column name is set here, so type, nullability and size follow from the
                // property's CLR type by convention.
                entity.Property(e => e.IdxFarm1).HasColumnName("idx_farm1");

                entity.Property(e => e.IdxFarm2).HasColumnName("idx_farm2");

                entity.Property(e => e.IdxTipo)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("idx_tipo");

                entity.Property(e => e.ImdAcaoRisco)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("IMD_ACAO_RISCO");

                entity.Property(e => e.PatAcao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pat_acao");

                entity.Property(e => e.PatClassificacao)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("pat_classificacao");

                entity.Property(e => e.PatCodAparelho)
                    .IsFixedLength()
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("PAT_COD_APARELHO");

                // Without IsFixedLength this becomes a variable-length varchar(10), so values are
                // kept without the trailing padding the fixed columns get.
                entity.Property(e => e.PatCodMv)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("pat_cod_mv");

                entity.Property(e => e.PatCodSus)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("pat_cod_sus");

                entity.Property(e => e.PatDcb).HasColumnName("pat_dcb");

                // On insert, EF leaves this column out when the property still holds its CLR
                // default, such as a null string, and the database fills in "N".
                entity.Property(e => e.PatDelLogica)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("PAT_DEL_LOGICA");

                entity.Property(e => e.PatDscCod).HasColumnName("PAT_DSC_COD");

                entity.Property(e => e.PatDscCodMult).HasColumnName("PAT_DSC_COD_MULT");

                // Being fixed at 255 characters, every stored history value takes the full width
                // and comes back padded with spaces.
                entity.Property(e => e.PatHistorico)
                    .IsFixedLength()
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pat_historico");

                entity.Property(e => e.PatIndAntib)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PAT_IND_ANTIB");

                entity.Property(e => e.PatIndDisp)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PAT_IND_DISP");

                // Follows the same default rule as PAT_DEL_LOGICA: an insert that leaves this null
                // gets "N" from the database.
                entity.Property(e => e.PatIndRestrito)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("PAT_IND_RESTRITO");

                entity.Property(e => e.PatIndVerao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pat_ind_verao");

                entity.Property(e => e.PatMsClinical)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pat_ms_clinical");

                // A 10-character name comes back padded to 40, so code that compares names may
                // need to trim them first.
                entity.Property(e => e.PatNome)
                    .IsFixedLength()
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("PAT_NOME");

                entity.Property(e => e.PatNomeEstendido)
                    .IsFixedLength()
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pat_nome_estendido");

                entity.Property(e => e.PatNumCas).HasColumnName("pat_num_cas");

                // This column is variable length, capped at 20 non-Unicode characters.
                entity.Property(e => e.PatUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("pat_utc");
            });
        }
    }
}
