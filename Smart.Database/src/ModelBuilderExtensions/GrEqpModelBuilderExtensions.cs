/*
 * Maps the GrEqp entity onto the GR_EQP table for Entity Framework Core. It sets a single-column
 * primary key, one named index, and per-property column names, lengths, Unicode flags,
 * fixed-length flags and explicit SQL types. Both ConfigureGrEqp overloads end in Configure, the
 * parameterless one passing "image" as tipoBinario. Configure applies all of it in one
 * Entity<GrEqp> call on the given ModelBuilder.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class GrEqpModelBuilderExtensions
    {
        public static void ConfigureGrEqp(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGrEqp(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<GrEqp>(entity =>
            {
                // The equipment name alone is the key, so each name can appear in only one row and
                // cannot be null. The constraint is named gr_eqp_pk.
                entity.HasKey(e => e.GrEqpNome)
                    .HasName("gr_eqp_pk");

                entity.ToTable("GR_EQP");

                // The last Smart logon date leads this index, with equipment name second. A query
                // filtering or ordering by logon date can use it, but a lookup by name alone
                // cannot seek on it.
                entity.HasIndex(e => new { e.GrEqpDtUltLogonSmart, e.GrEqpNome }, "gr_eqp_dthr_idx");

                entity.Property(e => e.GrEqpNome)
                    .HasColumnName("GR_EQP_NOME")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                // numeric(10, 0) stores whole numbers of at most ten digits and no decimal places.
                // For example, 9999999999 fits while 10000000000 does not. The free-memory and
                // screen height and width columns use the same type.
                entity.Property(e => e.GrEqpCores)
                    .HasColumnName("GR_EQP_CORES")
                    .HasColumnType("numeric(10, 0)");

                entity.Property(e => e.GrEqpCpu)
                    .HasColumnName("GR_EQP_CPU")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.GrEqpDatabase)
                    .HasColumnName("GR_EQP_DATABASE")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                // An explicit datetime type replaces the column type EF would otherwise choose for
                // a date property.
                entity.Property(e => e.GrEqpDtUltLogonSmart)
                    .HasColumnName("GR_EQP_DT_ULT_LOGON_SMART")
                    .HasColumnType("datetime");

                entity.Property(e => e.GrEqpFreeMemory)
                    .HasColumnName("GR_EQP_FREE_MEMORY")
                    .HasColumnType("numeric(10, 0)");

                entity.Property(e => e.GrEqpHdSpace)
                    .HasColumnName("GR_EQP_HD_SPACE")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.GrEqpImpressoras)
                    .HasColumnName("GR_EQP_IMPRESSORAS")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.GrEqpIp)
                    .HasColumnName("GR_EQP_IP")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.GrEqpObs)
                    .HasColumnName("GR_EQP_OBS")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.GrEqpOs)
                    .HasColumnName("GR_EQP_OS")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                // IsFixedLength together with HasMaxLength(2) gives a char(2) column. On SQL
                // Server a shorter value is space-padded, so "A" is stored and read back as "A "
                // with a trailing space. Code comparing this value must allow for that padding.
                entity.Property(e => e.GrEqpPbTipo)
                    .HasColumnName("GR_EQP_PB_TIPO")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.GrEqpPbvmVersion)
                    .HasColumnName("GR_EQP_PBVM_VERSION")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.GrEqpTelaAltura)
                    .HasColumnName("GR_EQP_TELA_ALTURA")
                    .HasColumnType("numeric(10, 0)");

                entity.Property(e => e.GrEqpTelaLargura)
                    .HasColumnName("GR_EQP_TELA_LARGURA")
                    .HasColumnType("numeric(10, 0)");

                entity.Property(e => e.GrEqpUltUserRede)
                    .HasColumnName("GR_EQP_ULT_USER_REDE")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.GrEqpUltUserSmart)
                    .HasColumnName("GR_EQP_ULT_USER_SMART")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                // This is a fixed three-character column, so a two-character value such as "AB"
                // comes back as "AB " with a trailing space.
                entity.Property(e => e.GrEqpUnidade)
                    .HasColumnName("GR_EQP_UNIDADE")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
        }
    }
}
