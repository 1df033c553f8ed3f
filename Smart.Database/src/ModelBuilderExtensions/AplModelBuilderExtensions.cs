/*
 * Maps the Apl entity to the "apl" table for Entity Framework Core. The code sets its five-column
 * key, two indexes, column names, string sizes and decimal types, plus two relationships. Both
 * ConfigureApl overloads hand off to Configure, which registers everything in one Entity<Apl>
 * block. It must run while the model is being built, before the context is first used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AplModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless overload that forwards "image" as the binary type name, so callers need
        /// not pick one.
        /// </summary>
        public static void ConfigureApl(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        /// <summary>
        /// Overload that lets the caller pass the binary type name, which goes straight on to
        /// Configure.
        /// </summary>
        public static void ConfigureApl(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Also an extension on ModelBuilder, so it can be called directly as well as through
        /// ConfigureApl.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Apl>(entity =>
            {
                // The key is the four Psc columns plus AplDthrAplic, so each Psc row can hold many
                // Apl rows as long as their AplDthrAplic values differ.
                entity.HasKey(e => new { e.AplPscPac, e.AplPscHsp, e.AplPscNum, e.AplPscAsc, e.AplDthrAplic })
                    .HasName("apl_pk");

                entity.ToTable("apl");

                entity.HasIndex(e => e.AplDthrAplic, "apl_dthr_idx");

                // AplPscPac comes first, so this index serves lookups by AplPscPac alone or by
                // AplPscPac plus an AplDthrAplic range; a filter on the date alone falls to
                // apl_dthr_idx.
                entity.HasIndex(e => new { e.AplPscPac, e.AplDthrAplic }, "apl_pac_dt_idx");

                entity.Property(e => e.AplPscPac).HasColumnName("apl_psc_pac");

                entity.Property(e => e.AplPscHsp).HasColumnName("apl_psc_hsp");

                entity.Property(e => e.AplPscNum).HasColumnName("apl_psc_num");

                entity.Property(e => e.AplPscAsc).HasColumnName("apl_psc_asc");

                entity.Property(e => e.AplDthrAplic).HasColumnName("apl_dthr_aplic");

                // Unlike the other columns this name is uppercase; EF Core quotes identifiers, so
                // a case-sensitive database must have the column spelled exactly this way.
                entity.Property(e => e.AplBip).HasColumnName("APL_BIP");

                // Fixed length, non-Unicode, three characters; shorter values come back padded
                // with trailing spaces, e.g. "AB" reads as "AB ". It is also the foreign key in
                // the bun relationship below, so its type must match the key it points to.
                entity.Property(e => e.AplBunCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_bun_cod");

                entity.Property(e => e.AplCdgNum).HasColumnName("apl_cdg_num");

                entity.Property(e => e.AplCdgSerie).HasColumnName("apl_cdg_serie");

                entity.Property(e => e.AplDose)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("apl_dose");

                entity.Property(e => e.AplDthrAplicDpChk).HasColumnName("apl_dthr_aplic_dp_chk");

                entity.Property(e => e.AplDthrAplicOriginal).HasColumnName("apl_dthr_aplic_original");

                entity.Property(e => e.AplDthrGera).HasColumnName("apl_dthr_gera");

                entity.Property(e => e.AplDthrTermino).HasColumnName("apl_dthr_termino");

                entity.Property(e => e.AplHoraTermino)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_hora_termino");

                entity.Property(e => e.AplIndAprazado)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_ind_aprazado");

                entity.Property(e => e.AplIndAss)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_ind_ass");

                // AplIndVerao is not marked fixed-length, unlike AplRegIndVerao below, so it maps
                // to a variable-length one-character column.
                entity.Property(e => e.AplIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("apl_ind_verao");

                entity.Property(e => e.AplIsmSeqDevol).HasColumnName("apl_ism_seq_devol");

                entity.Property(e => e.AplObs)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("apl_obs");

                entity.Property(e => e.AplObsFarm)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("apl_obs_farm");

                entity.Property(e => e.AplOsmNum).HasColumnName("apl_osm_num");

                entity.Property(e => e.AplOsmSerie).HasColumnName("apl_osm_serie");

                entity.Property(e => e.AplPacVersao).HasColumnName("apl_pac_versao");

                // decimal(4, 0) holds whole numbers from -9999 to 9999 only, so a value such as
                // 10000 is rejected by the database.
                entity.Property(e => e.AplQCiclo)
                    .HasColumnType("decimal(4, 0)")
                    .HasColumnName("apl_q_ciclo");

                entity.Property(e => e.AplQDia)
                    .HasColumnType("decimal(4, 0)")
                    .HasColumnName("apl_q_dia");

                entity.Property(e => e.AplRegDthr).HasColumnName("apl_reg_dthr");

                entity.Property(e => e.AplRegIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_reg_ind_verao");

                entity.Property(e => e.AplRegUtcIso)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("apl_reg_utc_iso");

                // With no max length set, this maps to the provider's unbounded non-Unicode string
                // type.
                entity.Property(e => e.AplRetroativoJustificativa)
                    .IsUnicode(false)
                    .HasColumnName("apl_retroativo_justificativa");

                entity.Property(e => e.AplSmaNumDevol).HasColumnName("apl_sma_num_devol");

                entity.Property(e => e.AplSmaSerieDevol).HasColumnName("apl_sma_serie_devol");

                entity.Property(e => e.AplSmmNum).HasColumnName("apl_smm_num");

                entity.Property(e => e.AplStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_status");

                // The login columns are fixed at ten characters, so a six-letter login is read
                // back with four trailing spaces; compare trimmed values.
                entity.Property(e => e.AplUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_usr_login");

                entity.Property(e => e.AplUsrLoginDpChk)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_usr_login_dp_chk");

                entity.Property(e => e.AplUsrLoginEnferm)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_usr_login_enferm");

                entity.Property(e => e.AplUsrLoginTermino)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_usr_login_termino");

                entity.Property(e => e.AplUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("apl_utc");

                entity.Property(e => e.AplUtcIso)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("apl_utc_iso");

                entity.Property(e => e.AplViaBeiraleito)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("apl_via_beiraleito");

                // One-to-many link from the row referenced by AplBunCod to its Apl rows, with the
                // constraint named apl_bun_fk.
                entity.HasOne(d => d.AplBunCodNavigation)
                    .WithMany(p => p.Apls)
                    .HasForeignKey(d => d.AplBunCod)
                    .HasConstraintName("apl_bun_fk");

                // This foreign key reuses the first four key columns, so an Apl row can't change
                // its Psc without changing its own key. ClientSetNull means deleting a Psc does
                // not cascade to its Apl rows in the database.
                entity.HasOne(d => d.Psc)
                    .WithMany(p => p.Apls)
                    .HasForeignKey(d => new { d.AplPscPac, d.AplPscHsp, d.AplPscNum, d.AplPscAsc })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("apl_psc_fk");
            });
        }
    }
}
