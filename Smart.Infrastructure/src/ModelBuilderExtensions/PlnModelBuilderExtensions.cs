/*
 * Maps the Pln entity to the pln table with a two-part key of three-character codes, fixed-length
 * and variable-length text columns and a numeric limit column, and declares a trigger on that
 * table. ConfigurePln forwards to Configure, passing "image" as the binary type when none is
 * given.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PlnModelBuilderExtensions
    {
        public static void ConfigurePln(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");

        }

        public static void ConfigurePln(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Pln>(entity =>
            {
                // The key pairs PlnCnvCod with PlnCod, so the same PlnCod value can repeat under
                // different PlnCnvCod values.
                entity.HasKey(e => new { e.PlnCnvCod, e.PlnCod })
                    .HasName("pk_pln");
                // PlanoNome has its own PLANO_NOME column, separate from PlnNome, which maps to
                // pln_nome.
                entity.Property(e => e.PlanoNome).HasColumnName("PLANO_NOME");

                // Declaring tg_pln_atuliza_va tells EF Core that the table has a trigger, so on
                // SQL Server SaveChanges avoids a bare OUTPUT clause, which SQL Server rejects on
                // tables with triggers, and uses a compatible but slower statement form.
                entity.ToTable("pln", tb => tb.HasTrigger("tg_pln_atuliza_va"));

                entity.Property(e => e.PlnCnvCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("pln_cnv_cod");

                entity.Property(e => e.PlnCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("pln_cod");

                entity.Property(e => e.PlnCleCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("pln_cle_cod");

                entity.Property(e => e.PlnCodConv)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("pln_cod_conv");

                entity.Property(e => e.PlnCodExterno)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("pln_cod_externo");

                // numeric(14, 2) holds up to 12 digits before the decimal point and 2 after, so
                // the largest value is 999999999999.99.
                entity.Property(e => e.PlnLimiteVlrAmb)
                    .HasColumnType("numeric(14, 2)")
                    .HasColumnName("pln_limite_vlr_amb");

                entity.Property(e => e.PlnMatricIni)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pln_matric_ini");

                entity.Property(e => e.PlnNome)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("pln_nome");

                entity.Property(e => e.PlnStatus)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pln_status");
            });
                }
            }
        }
