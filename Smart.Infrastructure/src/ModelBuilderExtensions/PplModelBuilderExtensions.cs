/*
 * Maps the Ppl entity to the ppl table with a single-column key that the application must supply,
 * several numeric columns left to EF Core type conventions, and a few non-Unicode text columns.
 * ConfigurePpl passes its binary type, or "image" by default, on to Configure, which applies the
 * mapping.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PplModelBuilderExtensions
    {
        public static void ConfigurePpl(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");

        }

        public static void ConfigurePpl(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Ppl>(entity =>
            {
                entity.HasKey(e => e.PplId)
                    .HasName("ppl_pk");

                entity.ToTable("ppl");

                // ValueGeneratedNever stops EF from treating the key as database-generated, so the
                // id set on the entity is sent in the INSERT, and two new rows with the same id
                // clash on ppl_pk.
                entity.Property(e => e.PplId)
                    .ValueGeneratedNever()
                    .HasColumnName("ppl_id");

                // Only the column name is set here, so the SQL type follows from the property's
                // CLR type by convention, as it does for the other margin and size columns.
                entity.Property(e => e.PplAltura).HasColumnName("ppl_altura");

                entity.Property(e => e.PplDelLogica)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("ppl_del_logica");

                entity.Property(e => e.PplLargura).HasColumnName("ppl_largura");

                entity.Property(e => e.PplMDir).HasColumnName("ppl_m_dir");

                entity.Property(e => e.PplMEsq).HasColumnName("ppl_m_esq");

                entity.Property(e => e.PplMInf).HasColumnName("ppl_m_inf");

                entity.Property(e => e.PplMSup).HasColumnName("ppl_m_sup");

                entity.Property(e => e.PplObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("ppl_obs");

                // ppl_rotulo is a fixed-length 30-character column, so a shorter label is padded
                // with spaces when read back.
                entity.Property(e => e.PplRotulo)
                    .IsFixedLength()
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("ppl_rotulo");
            });
                }
            }
        }
