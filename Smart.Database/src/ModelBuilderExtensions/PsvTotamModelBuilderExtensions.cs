using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Provides extension methods for configuring the <see cref="PsvTotem"/> entity.
    /// </summary>
    public static class PsvTotamModelBuilderExtensions
    {
        /// <summary>
        /// Configures the <see cref="PsvTotem"/> entity with the specified model builder.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        public static void ConfigurePsvTotem(this ModelBuilder modelBuilder)
        {
            // The parameterless overload always passes "image" as the binary type.
            Configure(modelBuilder,"image");
        }

        /// <summary>
        /// Configures the <see cref="PsvTotem"/> entity with the specified model builder.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <param name="tipoBinario">The database binary type: "image" or "varbinary(max)"</param>
        public static void ConfigurePsvTotem(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder,tipoBinario);
        }
        /// <summary>
        /// Configures the <see cref="PsvTotem"/> entity with the specified model builder.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <param name="tipoBinario">The database binary type: "image" or "varbinary(max)"</param>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<PsvTotem>(entity =>
            {
                // The key order (code, then prefix) sets the column order of the composite primary
                // key, so reordering changes the key definition that migrations generate.
                entity.HasKey(e => new {e.PsvTPsvCod, e.PsvTPrefixo}).HasName("psv_totem_pk");

                entity.ToTable("PSV_TOTEM");

                entity.Property(e => e.PsvTPsvCod)
                    .HasColumnName("PSV_T_PSV_COD");
                entity.Property(e => e.PsvTPrefixo)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("PSV_T_PREFIXO");
                entity.Property(e => e.PsvTCnt)
                    .HasColumnName("PSV_T_CNT");
                // SQL Server "datetime" stores time in steps of about 3 ms and starts at 1753, so
                // values read back can differ slightly from what was written.
                entity.Property(e => e.PsvTDthrAlteracao)
                    .HasColumnType("datetime")
                    .HasColumnName("psv_t_dthr_alteracao");
                // A fixed-length char(1) flag. Because IsFixedLength makes it "char", a shorter
                // value is padded with spaces.
                entity.Property(e => e.PsvTIndProx)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("psv_t_ind_prox");
                entity.Property(e => e.PsvTOrdem)
                    .HasColumnName("PSV_T_ORDEM");
                entity.Property(e => e.PsvTQdt)
                    .HasColumnName("PSV_T_QDT");
                entity.Property(e => e.PsvTTitulo)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("PSV_T_TITULO");
                // This field allows the same 5 characters as PsvTPrefixo.
                entity.Property(e => e.PsvTUltChamado)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("psv_t_ult_chamado");
            });
        }
    }
}
