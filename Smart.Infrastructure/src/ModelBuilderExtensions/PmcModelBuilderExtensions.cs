/*
 * Builds the EF Core mapping of the Pmc entity onto the pmc table, with a four-part key,
 * fixed-length codes, scaled numeric columns and two text columns that have database defaults, and
 * also registers the CTH_LOG_SEQ sequence. ConfigurePmc supplies the binary type, "image" by
 * default, and delegates to Configure, which performs both steps. The sequence is declared on the
 * model builder itself, outside the Pmc entity block.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PmcModelBuilderExtensions
    {
        public static void ConfigurePmc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");

        }

        public static void ConfigurePmc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Pmc>(entity =>
            {
                // The key order PmcPacReg, PmcCapNum, PmcFcpNum, PmcNum sets the column order of
                // the primary key index, and HasFillFactor(80) leaves about 20% of each index page
                // free on SQL Server to absorb later inserts.
                entity.HasKey(e => new { e.PmcPacReg, e.PmcCapNum, e.PmcFcpNum, e.PmcNum })
                    .HasName("pmc_pk")
                    .HasFillFactor(80);

                entity.ToTable("pmc");

                entity.Property(e => e.PmcPacReg).HasColumnName("pmc_pac_reg");

                entity.Property(e => e.PmcCapNum).HasColumnName("pmc_cap_num");

                entity.Property(e => e.PmcFcpNum).HasColumnName("pmc_fcp_num");

                entity.Property(e => e.PmcNum).HasColumnName("pmc_num");

                entity.Property(e => e.PmcAdpCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("pmc_adp_cod");

                entity.Property(e => e.PmcBulMed)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("pmc_bul_med");

                entity.Property(e => e.PmcBviCod)
                    .IsFixedLength()
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("pmc_bvi_cod");

                entity.Property(e => e.PmcDescr)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pmc_descr");

                // numeric(10, 4) allows 6 integer digits and 4 decimals, so a dose of 12.5 is
                // stored as 12.5000.
                entity.Property(e => e.PmcDose)
                    .HasColumnType("numeric(10, 4)")
                    .HasColumnName("pmc_dose");

                entity.Property(e => e.PmcDosePer)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pmc_dose_per");

                entity.Property(e => e.PmcDthrFim)
                    .HasColumnType("datetime")
                    .HasColumnName("pmc_dthr_fim");

                entity.Property(e => e.PmcDthrIni)
                    .HasColumnType("datetime")
                    .HasColumnName("pmc_dthr_ini");

                entity.Property(e => e.PmcHorario)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pmc_horario");

                // Because the property has a default value, EF leaves this column out of the
                // INSERT when the property is null and the database stores "S"; any value that is
                // set is sent as given.
                entity.Property(e => e.PmcIndPrescr)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("pmc_ind_prescr");

                // This follows the same pattern as PmcIndPrescr, with "M" as the database default.
                entity.Property(e => e.PmcIndProf)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("M")
                    .HasColumnName("pmc_ind_prof");

                // numeric(6, 0) holds whole numbers of up to six digits, from -999999 to 999999.
                entity.Property(e => e.PmcPgtCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("pmc_pgt_cod");

                entity.Property(e => e.PmcQstCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("pmc_qst_cod");

                entity.Property(e => e.PmcTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pmc_tipo");

                entity.Property(e => e.PmcVlrUnit)
                    .HasColumnType("numeric(14, 4)")
                    .HasColumnName("pmc_vlr_unit");
            });

            // Registers CTH_LOG_SEQ with the EF Core defaults, a long sequence starting at 1 and
            // stepping by 1, so that migrations create it alongside the pmc table.
            modelBuilder.HasSequence("CTH_LOG_SEQ");
            }
        }
    }
