/*
 * Maps the Apl entity onto the "apl" table for Entity Framework Core by configuring a five-part
 * composite primary key, two named indexes, each column's name, length, Unicode and fixed-length
 * settings, and foreign keys to the Bun and Psc principals. Both ConfigureApl overloads forward to
 * Configure, which registers everything through a single Entity<Apl> builder callback. It runs
 * against the ModelBuilder while the model is being built, before the model is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class AplModelBuilderExtensions
    {
        /// <summary>
        /// Calls Configure with "image" as tipoBinario, so callers that pass nothing get that
        /// value.
        /// </summary>
        public static void ConfigureApl(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Passes the caller's tipoBinario to Configure unchanged.
        /// </summary>
        public static void ConfigureApl(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Configure is itself an extension method, so modelBuilder.Configure(value) reaches the
        /// same mapping without going through either ConfigureApl overload.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Apl>(entity =>
            {
                // The first four key parts are the same columns used as the Psc foreign key
                // further down. A row is therefore identified by its parent Psc key plus
                // AplDthrAplic, and two rows for one Psc with the same AplDthrAplic value would
                // clash.
                entity.HasKey(e => new { e.AplPscPac, e.AplPscHsp, e.AplPscNum, e.AplPscAsc, e.AplDthrAplic })
                    .HasName("apl_pk");

                entity.ToTable("apl");

                // Indexes the time column alone, so queries that filter or sort only by
                // AplDthrAplic can use an index.
                entity.HasIndex(e => e.AplDthrAplic, "apl_dthr_idx");

                // The column order puts AplPscPac first. Queries that filter on AplPscPac,
                // optionally with a range on AplDthrAplic, can use this index, while time-only
                // lookups rely on apl_dthr_idx.
                entity.HasIndex(e => new { e.AplPscPac, e.AplDthrAplic }, "apl_pac_dt_idx");

                entity.Property(e => e.AplPscPac).HasColumnName("apl_psc_pac");

                entity.Property(e => e.AplPscHsp).HasColumnName("apl_psc_hsp");

                entity.Property(e => e.AplPscNum).HasColumnName("apl_psc_num");

                entity.Property(e => e.AplPscAsc).HasColumnName("apl_psc_asc");

                entity.Property(e => e.AplDthrAplic)
                    .HasColumnName("apl_dthr_aplic");

                // Unlike every other column, this name is given in upper case, and EF Core uses it
                // exactly as written.
                entity.Property(e => e.AplBip).HasColumnName("APL_BIP");

                // Maps to a non-Unicode fixed-length column of 3 characters. Under SQL char
                // semantics, shorter values are padded with spaces. The same property is the
                // foreign key to AplBunCodNavigation below.
                entity.Property(e => e.AplBunCod)
                    .HasColumnName("apl_bun_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AplCdgNum).HasColumnName("apl_cdg_num");

                entity.Property(e => e.AplCdgSerie).HasColumnName("apl_cdg_serie");

                // The dose is stored as text of up to 15 non-Unicode characters, not as a number.
                entity.Property(e => e.AplDose)
                    .HasColumnName("apl_dose")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.AplDthrAplicDpChk)
                    .HasColumnName("apl_dthr_aplic_dp_chk");

                entity.Property(e => e.AplDthrAplicOriginal)
                    .HasColumnName("apl_dthr_aplic_original");

                entity.Property(e => e.AplDthrGera)
                    .HasColumnName("apl_dthr_gera");

                entity.Property(e => e.AplDthrTermino)
                    .HasColumnName("apl_dthr_termino");

                entity.Property(e => e.AplHoraTermino)
                    .HasColumnName("apl_hora_termino")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Like the other one-character indicator columns here, this maps to a fixed-length
                // column of length 1.
                entity.Property(e => e.AplIndAprazado)
                    .HasColumnName("apl_ind_aprazado")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AplIndAss)
                    .HasColumnName("apl_ind_ass")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Unlike the other indicator columns, this one has no IsFixedLength, so it maps to
                // a variable-length column of at most one character.
                entity.Property(e => e.AplIndVerao)
                    .HasColumnName("apl_ind_verao")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.AplIsmSeqDevol).HasColumnName("apl_ism_seq_devol");

                entity.Property(e => e.AplObs)
                    .HasColumnName("apl_obs")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.AplObsFarm)
                    .HasColumnName("apl_obs_farm")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.AplOsmNum).HasColumnName("apl_osm_num");

                entity.Property(e => e.AplOsmSerie).HasColumnName("apl_osm_serie");

                entity.Property(e => e.AplPacVersao).HasColumnName("apl_pac_versao");

                // decimal(4, 0) holds whole numbers from -9999 to 9999. AplQDia below uses the
                // same type.
                entity.Property(e => e.AplQCiclo)
                    .HasColumnName("apl_q_ciclo")
                    .HasColumnType("decimal(4, 0)");

                entity.Property(e => e.AplQDia)
                    .HasColumnName("apl_q_dia")
                    .HasColumnType("decimal(4, 0)");

                entity.Property(e => e.AplRegDthr)
                    .HasColumnName("apl_reg_dthr");

                entity.Property(e => e.AplRegIndVerao)
                    .HasColumnName("apl_reg_ind_verao")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AplRegUtcIso)
                    .HasColumnName("apl_reg_utc_iso")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                // With no HasMaxLength, this column gets the provider's unbounded non-Unicode
                // string type.
                entity.Property(e => e.AplRetroativoJustificativa)
                    .HasColumnName("apl_retroativo_justificativa")
                    .IsUnicode(false);

                entity.Property(e => e.AplSmaNumDevol).HasColumnName("apl_sma_num_devol");

                entity.Property(e => e.AplSmaSerieDevol).HasColumnName("apl_sma_serie_devol");

                entity.Property(e => e.AplSmmNum).HasColumnName("apl_smm_num");

                entity.Property(e => e.AplStatus)
                    .HasColumnName("apl_status")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // All four login columns share this shape: fixed length 10, non-Unicode.
                entity.Property(e => e.AplUsrLogin)
                    .HasColumnName("apl_usr_login")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AplUsrLoginDpChk)
                    .HasColumnName("apl_usr_login_dp_chk")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AplUsrLoginEnferm)
                    .HasColumnName("apl_usr_login_enferm")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AplUsrLoginTermino)
                    .HasColumnName("apl_usr_login_termino")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AplUtc)
                    .HasColumnName("apl_utc")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.AplUtcIso)
                    .HasColumnName("apl_utc_iso")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.AplViaBeiraleito)
                    .HasColumnName("apl_via_beiraleito")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // The relationship is keyed on AplBunCod and named apl_bun_fk. No OnDelete is set,
                // so EF Core's default delete behaviour applies.
                entity.HasOne(d => d.AplBunCodNavigation)
                    .WithMany(p => p.Apls)
                    .HasForeignKey(d => d.AplBunCod)
                    .HasConstraintName("apl_bun_fk");

                // The four-part foreign key must list its columns in the same order as the Psc
                // key. ClientSetNull gives the database constraint no cascade action, so deleting
                // a Psc row in the database does not remove its apl rows.
                entity.HasOne(d => d.Psc)
                    .WithMany(p => p.Apls)
                    .HasForeignKey(d => new { d.AplPscPac, d.AplPscHsp, d.AplPscNum, d.AplPscAsc })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("apl_psc_fk");
            });
        }
    }
}
