/*
 * Maps the GrSes entity onto the GR_SES table for Entity Framework Core, setting its primary key,
 * three named composite indexes, and the names, lengths and types of its columns. Both
 * ConfigureGrSes overloads end in Configure, the parameterless one passing "image" as tipoBinario.
 * Configure registers all of it in one Entity<GrSes> call on the given ModelBuilder.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class GrSesModelBuilderExtensions
    {
        public static void ConfigureGrSes(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGrSes(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<GrSes>(entity =>
            {
                // GrSesId alone is the key, named gr_ses_pk.
                entity.HasKey(e => e.GrSesId)
                    .HasName("gr_ses_pk");

                entity.ToTable("GR_SES");

                // Each index can serve queries that match its leading columns in order. This one
                // fits lookups by equipment name, optionally narrowed by status and then by pulse
                // time.
                entity.HasIndex(e => new { e.GrSesEqpNome, e.GrSesStatus, e.GrSesDthrPulso }, "gr_ses_eqp_nome_idx");

                // This index fits lookups by equipment name and application code, with start time
                // last so a range or sort on it can follow the two equality matches.
                entity.HasIndex(e => new { e.GrSesEqpNome, e.GrSesAplCod, e.GrSesDthrIni }, "gr_ses_idx");

                // Status leads here, which suits queries selecting sessions by status, optionally
                // for one equipment name.
                entity.HasIndex(e => new { e.GrSesStatus, e.GrSesEqpNome }, "gr_ses_status_idx");

                // ValueGeneratedNever tells EF that the database does not produce this key. The
                // caller must set GrSesId before insert. A row left at the property's default
                // value is inserted with that value, and a second such row would violate
                // gr_ses_pk.
                entity.Property(e => e.GrSesId)
                    .HasColumnName("GR_SES_ID")
                    .ValueGeneratedNever();

                entity.Property(e => e.GrSesAplCod)
                    .HasColumnName("GR_SES_APL_COD")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.GrSesBrowser)
                    .HasColumnName("GR_SES_BROWSER")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.GrSesDthrFim)
                    .HasColumnName("GR_SES_DTHR_FIM")
                    .HasColumnType("datetime");

                entity.Property(e => e.GrSesDthrIni)
                    .HasColumnName("GR_SES_DTHR_INI")
                    .HasColumnType("datetime");

                entity.Property(e => e.GrSesDthrPulso)
                    .HasColumnName("GR_SES_DTHR_PULSO")
                    .HasColumnType("datetime");

                entity.Property(e => e.GrSesEqpNome)
                    .HasColumnName("GR_SES_EQP_NOME")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.GrSesKillDthr)
                    .HasColumnName("GR_SES_KILL_DTHR")
                    .HasColumnType("datetime");

                entity.Property(e => e.GrSesKillObs)
                    .HasColumnName("GR_SES_KILL_OBS")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.GrSesMsgUsr)
                    .HasColumnName("GR_SES_MSG_USR")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                // PID and SID get only a column name, so their types follow EF's convention for
                // the CLR property types.
                entity.Property(e => e.GrSesPid).HasColumnName("GR_SES_PID");

                entity.Property(e => e.GrSesRemoteAddr)
                    .HasColumnName("GR_SES_REMOTE_ADDR")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.GrSesServerName)
                    .HasColumnName("GR_SES_SERVER_NAME")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.GrSesSid).HasColumnName("GR_SES_SID");

                // This is a one-character fixed-length column, char(1) non-Unicode, holding
                // exactly one character per row.
                entity.Property(e => e.GrSesStatus)
                    .HasColumnName("GR_SES_STATUS")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.GrSesUserRede)
                    .HasColumnName("GR_SES_USER_REDE")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.GrSesVersao)
                    .HasColumnName("GR_SES_VERSAO")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // The login is stored as char(10), so "abc" is read back as "abc" followed by
                // seven spaces. Code comparing logins must allow for this padding.
                entity.Property(e => e.GrUsrLogin)
                    .HasColumnName("GR_USR_LOGIN")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
        }
    }
}
