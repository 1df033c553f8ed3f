/*
 * Maps the GrApl entity onto the GR_APL table for Entity Framework Core, setting its composite
 * primary key, one named index, and the column name, length, Unicode flag or type of each
 * property. Both ConfigureGrApl overloads end in Configure, and the parameterless one passes
 * "image" as tipoBinario. Configure registers everything in a single Entity<GrApl> call on the
 * ModelBuilder it receives.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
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
            modelBuilder.Entity<GrApl>(entity =>
            {
                // The key runs equipment name then code. Two rows may therefore share a code as
                // long as their equipment names differ. The constraint gets the explicit name
                // gr_apl_pk instead of the EF-generated one.
                entity.HasKey(e => new { e.GrAplEqpNome, e.GrAplCod })
                    .HasName("gr_apl_pk");
                
                entity.ToTable("GR_APL");

                // The index leads with the last-execution date, so it can serve queries that
                // filter or sort by that date. Equipment name and last user follow in that order.
                entity.HasIndex(e => new { e.GrAplDtUltExec, e.GrAplEqpNome, e.GrAplUltUsrExec }, "gr_apl_dthr_idx");

                // IsUnicode(false) with HasMaxLength(50) yields a non-Unicode variable-length
                // column, varchar(50) on SQL Server. Every other text property here follows the
                // same pattern with its own length.
                entity.Property(e => e.GrAplEqpNome)
                    .HasColumnName("GR_APL_EQP_NOME")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.GrAplCod)
                    .HasColumnName("GR_APL_COD")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.GrAplDtUltExec)
                    .HasColumnName("GR_APL_DT_ULT_EXEC")
                    .HasColumnType("datetime");

                entity.Property(e => e.GrAplNome)
                    .HasColumnName("GR_APL_NOME")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.GrAplUltUsrExec)
                    .HasColumnName("GR_APL_ULT_USR_EXEC")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.GrAplVersao)
                    .HasColumnName("GR_APL_VERSAO")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.GrAplVersaoDt)
                    .HasColumnName("GR_APL_VERSAO_DT")
                    .HasColumnType("datetime");
            });
        }
    }
}
