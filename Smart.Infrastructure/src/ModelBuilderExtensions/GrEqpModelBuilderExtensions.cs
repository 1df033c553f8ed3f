/*
 * Maps the GrEqp entity onto table GR_EQP for EF Core. It sets a primary key on the name column,
 * one named two-column index, and explicit column names, lengths and SQL types for each property
 * configured below. Both ConfigureGrEqp overloads forward to Configure, and the parameterless one
 * passes "image". A model build therefore needs only one of the three calls, and repeating a call
 * reapplies the same settings to the same entity builder.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class GrEqpModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless entry point that passes the literal "image" as tipoBinario, so it behaves
        /// exactly like calling ConfigureGrEqp(modelBuilder, "image").
        /// </summary>
        public static void ConfigureGrEqp(this ModelBuilder modelBuilder)
        {
            // Default: "image"
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Passes the caller's tipoBinario straight to Configure without any check, so a null or
        /// empty string reaches it unchanged.
        /// </summary>
        public static void ConfigureGrEqp(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        // Método principal que recebe o tipoBinario
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Entity<GrEqp> creates the entity's builder or reuses an existing one, so these
            // settings merge with any other configuration of GrEqp in the same model. The index
            // below puts the last-logon date first and the name second, so queries that filter or
            // sort by date can use it, and equal dates are ordered by name.
            modelBuilder.Entity<GrEqp>(entity =>
            {
                // --------------
                // CHAVE PRIMÁRIA
                // --------------
                entity.HasKey(e => e.GrEqpNome)
                      .HasName("gr_eqp_pk");

                // --------------
                // TABELA
                // --------------
                entity.ToTable("GR_EQP");

                // --------------
                // ÍNDICES
                // --------------
                entity.HasIndex(e => new { e.GrEqpDtUltLogonSmart, e.GrEqpNome }, "gr_eqp_dthr_idx");

                // --------------
                // PROPRIEDADES
                // --------------
                entity.Property(e => e.GrEqpNome)
                      .HasMaxLength(50)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_NOME");

                // numeric(10, 0) holds whole numbers of up to ten digits (at most 9999999999) with
                // no fractional part. The same type is used for free memory and both screen
                // dimensions.
                entity.Property(e => e.GrEqpCores)
                      .HasColumnType("numeric(10, 0)")
                      .HasColumnName("GR_EQP_CORES");

                entity.Property(e => e.GrEqpCpu)
                      .HasMaxLength(15)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_CPU");

                entity.Property(e => e.GrEqpDatabase)
                      .HasMaxLength(50)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_DATABASE");

                // This datetime column is the leading column of gr_eqp_dthr_idx.
                entity.Property(e => e.GrEqpDtUltLogonSmart)
                      .HasColumnType("datetime")
                      .HasColumnName("GR_EQP_DT_ULT_LOGON_SMART");

                entity.Property(e => e.GrEqpFreeMemory)
                      .HasColumnType("numeric(10, 0)")
                      .HasColumnName("GR_EQP_FREE_MEMORY");

                // Stored as varchar(50) text, not as a number like the memory column, so the
                // database applies no numeric format or range to disk space.
                entity.Property(e => e.GrEqpHdSpace)
                      .HasMaxLength(50)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_HD_SPACE");

                entity.Property(e => e.GrEqpImpressoras)
                      .HasMaxLength(100)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_IMPRESSORAS");

                entity.Property(e => e.GrEqpIp)
                      .HasMaxLength(15)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_IP");

                entity.Property(e => e.GrEqpObs)
                      .HasMaxLength(255)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_OBS");

                entity.Property(e => e.GrEqpOs)
                      .HasMaxLength(15)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_OS");

                // IsFixedLength with length 2 and no Unicode yields char(2) on SQL Server. A
                // one-character value is stored with a trailing space and is read back padded.
                entity.Property(e => e.GrEqpPbTipo)
                      .IsFixedLength()
                      .HasMaxLength(2)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_PB_TIPO");

                entity.Property(e => e.GrEqpPbvmVersion)
                      .HasMaxLength(20)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_PBVM_VERSION");

                entity.Property(e => e.GrEqpTelaAltura)
                      .HasColumnType("numeric(10, 0)")
                      .HasColumnName("GR_EQP_TELA_ALTURA");

                entity.Property(e => e.GrEqpTelaLargura)
                      .HasColumnType("numeric(10, 0)")
                      .HasColumnName("GR_EQP_TELA_LARGURA");

                entity.Property(e => e.GrEqpUltUserRede)
                      .HasMaxLength(30)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_ULT_USER_REDE");

                entity.Property(e => e.GrEqpUltUserSmart)
                      .HasMaxLength(30)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_ULT_USER_SMART");

                // Uses the same char pattern as GR_EQP_PB_TIPO, three characters wide.
                entity.Property(e => e.GrEqpUnidade)
                      .IsFixedLength()
                      .HasMaxLength(3)
                      .IsUnicode(false)
                      .HasColumnName("GR_EQP_UNIDADE");
            });
        }
    }
}
