/*
 * Maps the RclRet entity onto the rcl_ret table for Entity Framework Core. Both ConfigureRclRet
 * overloads lead into Configure, which sets the key, the table name and each column's name, length
 * and encoding. It must run while the model is being built, typically from OnModelCreating, before
 * the first query or save.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class RclRetModelBuilderExtensions
    {
        /// <summary>
        /// Passes "image" as tipoBinario, so a caller that passes nothing gets the same mapping as
        /// the two-argument overload given that string.
        /// </summary>
        public static void ConfigureRclRet(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureRclRet(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Outside callers use ConfigureRclRet because RefModelBuilderExtensions declares an
        /// identical Configure(ModelBuilder, string) in the same namespace. That makes the
        /// extension form modelBuilder.Configure(...) ambiguous.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Domain.Entities.RclRet>(entity =>
            {
                entity.HasKey(e => e.RetNum).HasName("pk_rcl_ret");

                entity.ToTable("rcl_ret");

                // With ValueGeneratedNever, EF inserts RetNum exactly as given, so the caller must
                // assign a unique number. An unset 0 is written as 0, and a second such row
                // collides on pk_rcl_ret.
                entity.Property(e => e.RetNum)
                    .ValueGeneratedNever()
                    .HasColumnName("ret_num");
                entity.Property(e => e.RetDtHr).HasColumnName("ret_dt_hr");
                entity.Property(e => e.RetEnvio)
                    .HasMaxLength(500)
                    .IsUnicode(false)
                    .HasColumnName("ret_envio");
                entity.Property(e => e.RetErroEnvio)
                    .HasMaxLength(1000)
                    .IsUnicode(false)
                    .HasColumnName("ret_erro_envio");
                // This is a fixed-length, non-Unicode column: a shorter value such as "AB" is
                // stored padded to "AB   " and may read back with the trailing spaces, so
                // comparisons should allow for them.
                entity.Property(e => e.RetMotCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ret_mot_cod");
                entity.Property(e => e.RetMotTipo)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ret_mot_tipo");
                entity.Property(e => e.RetObs)
                    .HasMaxLength(500)
                    .IsUnicode(false)
                    .HasColumnName("ret_obs");
                entity.Property(e => e.RetRclCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ret_rcl_cod");
                entity.Property(e => e.RetRclDthr).HasColumnName("ret_rcl_dthr");
                entity.Property(e => e.RetRclPac).HasColumnName("ret_rcl_pac");
                entity.Property(e => e.RetRclTpcod)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ret_rcl_tpcod");
                // No max length is set, so this column gets the provider's unbounded non-Unicode
                // type rather than a sized one like ret_obs.
                entity.Property(e => e.RetRtf)
                    .IsUnicode(false)
                    .HasColumnName("ret_rtf");
                entity.Property(e => e.RetSesId).HasColumnName("ret_ses_id");
                entity.Property(e => e.RetSmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ret_smk_cod");
                entity.Property(e => e.RetSmkTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ret_smk_tipo");
                entity.Property(e => e.RetUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ret_usr_login");
            });
        }
    }
}
