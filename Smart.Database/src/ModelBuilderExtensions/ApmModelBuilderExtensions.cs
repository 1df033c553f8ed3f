/*
 * Maps the Apm entity onto the "apm" table for Entity Framework Core. It declares a three-column
 * primary key, a secondary index, and each listed property's column name, length, Unicode setting
 * and fixed-length flag. Both ConfigureApm overloads forward to Configure, which registers the
 * whole mapping in one Entity<Apm> call. That call must run before the model is finalized.
 * Changing a HasColumnName string retargets the mapping, while renaming a C# property alone leaves
 * its column unchanged.
 */
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class ApmModelBuilderExtensions
    {
        
        /// <summary>
        /// Parameterless overload that passes the literal "image" as tipoBinario to Configure, so
        /// callers that do not choose a value get that one.
        /// </summary>
        public static void ConfigureApm(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        
        /// <summary>
        /// Lets the caller choose the tipoBinario string and otherwise behaves like the
        /// parameterless overload.
        /// </summary>
        public static void ConfigureApm(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        
        /// <summary>
        /// Also callable directly as an extension method. Calling it twice on one ModelBuilder
        /// reconfigures the same Apm entity type rather than adding a second one.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Apm>(entity =>
            {
                // EF uses the listed order (pac, hsp, num) for the composite key. A row is
                // identified only by all three together, so two rows may share ApmPac when ApmHsp
                // or ApmNum differ.
                entity.HasKey(e => new { e.ApmPac, e.ApmHsp, e.ApmNum })
                    .HasName("pk_apm");

                entity.ToTable("apm");

                // Because ApmPac leads the index, it serves filters on ApmPac alone or on ApmPac
                // plus a range of ApmDthr, but not on ApmDthr alone.
                entity.HasIndex(e => new { e.ApmPac, e.ApmDthr }, "apm_pac_dt_idx");

                entity.Property(e => e.ApmPac).HasColumnName("apm_pac");

                entity.Property(e => e.ApmHsp).HasColumnName("apm_hsp");

                entity.Property(e => e.ApmNum).HasColumnName("apm_num");

                // Suppose a new Apm is saved with this property left at its default value. EF
                // omits the column from the INSERT, and the database stores "N". A non-default
                // value is sent as given.
                entity.Property(e => e.ApmAguardandoAprovacao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("apm_aguardando_aprovacao");

                // With HasMaxLength(1) and IsUnicode(false), IsFixedLength gives a fixed
                // one-character non-Unicode column. apm_aguardando_aprovacao and apm_del_logica
                // stay variable-length because they lack it.
                entity.Property(e => e.ApmArea)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apm_area");

                entity.Property(e => e.ApmCdgNum).HasColumnName("apm_cdg_num");

                entity.Property(e => e.ApmCdgSerie).HasColumnName("apm_cdg_serie");

                entity.Property(e => e.ApmCodIntegraNexodata).HasColumnName("apm_cod_integra_nexodata");

                entity.Property(e => e.ApmDelLogica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("apm_del_logica");

                entity.Property(e => e.ApmDestaque)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apm_destaque");

                entity.Property(e => e.ApmDthr).HasColumnName("apm_dthr");

                entity.Property(e => e.ApmDthrAprovacao).HasColumnName("apm_dthr_aprovacao");

                entity.Property(e => e.ApmDthrAtual).HasColumnName("apm_dthr_atual");

                entity.Property(e => e.ApmDthrDigit).HasColumnName("apm_dthr_digit");

                entity.Property(e => e.ApmDthrRegIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("apm_dthr_reg_ind_verao");

                // This and the other UTC string columns are capped at 15 non-Unicode characters,
                // and apm_utc_iso at 30. EF writes these lengths into the schema it creates, so
                // longer values do not fit the column.
                entity.Property(e => e.ApmDthrRegUtc)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("apm_dthr_reg_utc");

                entity.Property(e => e.ApmIdNexodata)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("apm_id_nexodata");

                entity.Property(e => e.ApmIndAss)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apm_ind_ass");

                entity.Property(e => e.ApmIndImp)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apm_ind_imp");

                entity.Property(e => e.ApmIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apm_ind_verao");

                entity.Property(e => e.ApmIndVeraoDigit)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("apm_ind_verao_digit");

                entity.Property(e => e.ApmInfMedicamentosUso)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apm_inf_medicamentos_uso");

                entity.Property(e => e.ApmMed).HasColumnName("apm_med");

                entity.Property(e => e.ApmMedAss).HasColumnName("apm_med_ass");

                entity.Property(e => e.ApmObs)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("apm_obs");

                entity.Property(e => e.ApmPacVersao).HasColumnName("apm_pac_versao");

                entity.Property(e => e.ApmPsvVersao).HasColumnName("apm_psv_versao");

                // decimal(6, 0) holds whole numbers of up to six digits with no fractional part,
                // so the largest storable magnitude is 999999.
                entity.Property(e => e.ApmQtDias)
                    .HasColumnType("decimal(6, 0)")
                    .HasColumnName("apm_qt_dias");

                entity.Property(e => e.ApmSmaNum).HasColumnName("apm_sma_num");

                entity.Property(e => e.ApmSmaNumIni).HasColumnName("apm_sma_num_ini");

                entity.Property(e => e.ApmSmaSerie).HasColumnName("apm_sma_serie");

                entity.Property(e => e.ApmSmaSerieIni).HasColumnName("apm_sma_serie_ini");

                entity.Property(e => e.ApmTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apm_tipo");

                entity.Property(e => e.ApmUsrAprovacao)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("apm_usr_aprovacao");

                // Unlike apm_usr_aprovacao, this 10-character column is fixed-length. On a
                // provider that pads fixed-length strings, a shorter login such as "abc" may be
                // read back with trailing spaces.
                entity.Property(e => e.ApmUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apm_usr_login");

                entity.Property(e => e.ApmUtc)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("apm_utc");

                entity.Property(e => e.ApmUtcAprovacao)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("apm_utc_aprovacao");

                entity.Property(e => e.ApmUtcDigit)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("apm_utc_digit");

                // Any Apm property not listed in this lambda still maps by EF conventions, using
                // its property name as the column name.
                entity.Property(e => e.ApmUtcIso)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("apm_utc_iso");
            });
        }
    }
}
