/*
 * Maps the GrApl entity onto the GR_APL table for Entity Framework Core, setting a two-column
 * primary key, one secondary index and the column name, SQL type and length of each property. Both
 * ConfigureGrApl overloads forward to Configure, the parameterless one passing "image", and
 * Configure registers the whole mapping in a single Entity callback.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class GrAplModelBuilderExtensions
    {
        public static void ConfigureGrApl(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGrApl(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Smart.Domain.Entities.GrApl>(entity =>
            {
                // Composite key: a row is unique only for the pair of GrAplEqpNome and GrAplCod,
                // so the same code may repeat under different equipment names.
                entity.HasKey(e => new { e.GrAplEqpNome, e.GrAplCod })
                    .HasName("gr_apl_pk");

                entity.ToTable("GR_APL");

                // Unlike the glf indexes, this one sets no fill factor, so the server default
                // applies.
                entity.HasIndex(e => new { e.GrAplDtUltExec, e.GrAplEqpNome, e.GrAplUltUsrExec }, "gr_apl_dthr_idx");

                // As the leading key column, GrAplEqpNome is limited to 50 non-Unicode characters,
                // stored as varchar(50).
                entity.Property(e => e.GrAplEqpNome)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("GR_APL_EQP_NOME");
                entity.Property(e => e.GrAplCod)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("GR_APL_COD");
                entity.Property(e => e.GrAplDtUltExec)
                    .HasColumnType("datetime")
                    .HasColumnName("GR_APL_DT_ULT_EXEC");
                entity.Property(e => e.GrAplNome)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("GR_APL_NOME");
                entity.Property(e => e.GrAplUltUsrExec)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("GR_APL_ULT_USR_EXEC");
                entity.Property(e => e.GrAplVersao)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("GR_APL_VERSAO");
                entity.Property(e => e.GrAplVersaoDt)
                    .HasColumnType("datetime")
                    .HasColumnName("GR_APL_VERSAO_DT");
            });
        }
    }
}
