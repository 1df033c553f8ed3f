/*
 * Maps the RclRet entity to the rcl_ret table for Entity Framework Core, setting each column's
 * name, length, and whether it holds Unicode or fixed-length text. Both ConfigureRclRet overloads
 * funnel into Configure, so the mapping is written once. The parameterless overload supplies
 * "image" as the binary type name. Call it while the DbContext model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Classe de extensão de RclRetModelBuilder.
    /// </summary>
    public static class RclRetModelBuilderExtensions
    {
        /// <summary>
        /// Método de configuração de RclRetModelBuilder com tipo de binário padrão.
        /// </summary>
        public static void ConfigureRclRet(this ModelBuilder modelBuilder)
        {
            // Forwards the default binary type name, so callers without a provider-specific choice
            // go through the same path as the two-argument overload.
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Método de configuração de RclRetModelBuilder.
        /// </summary>
        public static void ConfigureRclRet(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Método de configuração de RclRetModelBuilder.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Entity<RclRet> configures the one RclRet entity type each time it is called, so
            // running this again re-applies the same settings instead of adding a second mapping.
            modelBuilder.Entity<RclRet>(entity =>
            {
                // Single-column primary key on RetNum, with its constraint named pk_rcl_ret
                // instead of EF Core's generated name.
                entity.HasKey(e => e.RetNum).HasName("pk_rcl_ret");

                entity.ToTable("rcl_ret");

                // ValueGeneratedNever means the caller must set RetNum before inserting. A key
                // left unset is sent as its CLR default, and two new rows with the same value
                // clash on the key.
                entity.Property(e => e.RetNum)
                    .ValueGeneratedNever()
                    .HasColumnName("ret_num");
                entity.Property(e => e.RetDtHr)
                    .HasColumnName("ret_dt_hr");
                entity.Property(e => e.RetEnvio)
                    .HasMaxLength(500)
                    .IsUnicode(false)
                    .HasColumnName("ret_envio");
                entity.Property(e => e.RetErroEnvio)
                    .HasMaxLength(1000)
                    .IsUnicode(false)
                    .HasColumnName("ret_erro_envio");
                // IsFixedLength combined with HasMaxLength(5) gives a fixed-width non-Unicode
                // column. A shorter code such as "AB" is stored space-padded to five characters
                // and reads back as "AB" followed by three blanks.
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
                entity.Property(e => e.RetRclDthr)
                    .HasColumnName("ret_rcl_dthr");
                entity.Property(e => e.RetRclPac)
                    .HasColumnName("ret_rcl_pac");
                entity.Property(e => e.RetRclTpcod)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ret_rcl_tpcod");
                // No maximum length is set here, unlike the other text columns, so RetRtf gets the
                // provider's unbounded non-Unicode text type.
                entity.Property(e => e.RetRtf)
                    .IsUnicode(false)
                    .HasColumnName("ret_rtf");
                entity.Property(e => e.RetSesId)
                    .HasColumnName("ret_ses_id");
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
