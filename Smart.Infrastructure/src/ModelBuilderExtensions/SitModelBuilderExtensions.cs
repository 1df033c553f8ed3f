/*
 * Maps the Sit entity onto the sit table and registers the CTH_LOG_SEQ sequence in the same model.
 * ConfigureSit in either form calls Configure, with the no-argument form passing "image".
 * Configure sets the key with its name and fill factor, then the upper-case column names for the
 * audit and plan fields, then the sizes of the text columns, and finally adds the sequence.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class SitModelBuilderExtensions
    {
        public static void ConfigureSit(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureSit(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Sit>(entity =>
            {
                // HasFillFactor(80) is a SQL Server option: the key index is built with its pages
                // 80 percent full, which leaves room for later inserts before pages split.
                entity.HasKey(e => e.SitCod).HasName("sit_pk").HasFillFactor(80);
                // Fluent calls all collect on one builder, so configuring these columns before
                // ToTable gives the same result as configuring them after it.
                entity.Property(e => e.SitReg).HasColumnName("SIT_REG");
                entity.Property(e => e.SitUsrLogin).HasColumnName("SIT_USR_LOGIN");
                entity.Property(e => e.SitPropDthr).HasColumnName("SIT_PROP_DTHR");
                entity.Property(e => e.SitProp).HasColumnName("SIT_PROP");
                entity.Property(e => e.SitCloseVerDthr).HasColumnName("SIT_CLOSE_VER_DTHR");
                entity.Property(e => e.SitCloseVerUsrLogin).HasColumnName("SIT_CLOSE_VER_USR_LOGIN");
                entity.Property(e => e.SitCloseAutDthr).HasColumnName("SIT_CLOSE_AUT_DTHR");
                entity.Property(e => e.SitCloseAutUsrLogin).HasColumnName("SIT_CLOSE_AUT_USR_LOGIN");
                entity.Property(e => e.SitPlanoAprovSn).HasColumnName("SIT_PLANO_APROV_SN");
                entity.Property(e => e.SitOrpNum).HasColumnName("SIT_ORP_NUM");

                entity.ToTable("sit");

                // The key is char(3), so a two-letter code is stored and read back padded to three
                // characters.
                entity.Property(e => e.SitCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("sit_cod");
                entity.Property(e => e.SitMotivo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("sit_motivo");
                entity.Property(e => e.SitNome)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("sit_nome");
                entity.Property(e => e.SitStatus)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("sit_status");
            });

            // This is declared outside the Entity call, so it belongs to the model as a whole. No
            // type, start or increment is given, so the EF Core defaults apply: long, starting at
            // 1, step 1.
            modelBuilder.HasSequence("CTH_LOG_SEQ");

        }
    }
}
