/*
 * Registers the EF Core mapping of the Pit entity onto the PIT table: its three-part key, its
 * column names and the SQL types of its text and date columns. Both ConfigurePit overloads end in
 * the same Configure call, so calling either one while the model is built adds the same Pit
 * mapping.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PitModelBuilderExtensions
    {
        /// <summary>
        /// This overload takes no arguments and supplies "image" as the binary column type.
        /// </summary>
        public static void ConfigurePit(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");

        }

        public static void ConfigurePit(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Pit>(entity =>
            {
                // A row is identified by the combination of PitPacReg, PitHspNum and PitNum, and
                // migrations would name that primary key constraint "pit_pk".
                entity.HasKey(e => new { e.PitPacReg, e.PitHspNum, e.PitNum })
                    .HasName("pit_pk");

                entity.ToTable("PIT");

                entity.Property(e => e.PitPacReg).HasColumnName("PIT_PAC_REG");

                entity.Property(e => e.PitHspNum).HasColumnName("PIT_HSP_NUM");

                entity.Property(e => e.PitNum).HasColumnName("PIT_NUM");

                // IsFixedLength with IsUnicode(false) and length 8 maps to a padded single-byte
                // column, char(8) on SQL Server, so a 5-character code comes back with 3 trailing
                // spaces.
                entity.Property(e => e.PitAdpCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("PIT_ADP_COD");

                entity.Property(e => e.PitAdpTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PIT_ADP_TIPO");

                // The column uses the older SQL Server datetime type rather than datetime2, so
                // stored times have its coarser precision of about 3 milliseconds.
                entity.Property(e => e.PitDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("PIT_DTHR");

                entity.Property(e => e.PitDthrFim)
                    .HasColumnType("datetime")
                    .HasColumnName("PIT_DTHR_FIM");

                entity.Property(e => e.PitDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("PIT_DTHR_REG");

                entity.Property(e => e.PitLocCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("PIT_LOC_COD");

                entity.Property(e => e.PitSitCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("PIT_SIT_COD");

                entity.Property(e => e.PitStrCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("PIT_STR_COD");

                entity.Property(e => e.PitUsrLogin)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("PIT_USR_LOGIN");

                // Unlike the code columns, PitValor is variable length, up to 20 non-Unicode
                // characters, so shorter values are not padded.
                entity.Property(e => e.PitValor)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("PIT_VALOR");
            });
                }
            }
        }
