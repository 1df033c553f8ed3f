/*
 * Adds the EF Core mapping of NanF to table NAN_F while a ModelBuilder is being built. Both
 * ConfigureNanF overloads forward to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class NanFModelBuilderExtensions
    {
        public static void ConfigureNanF(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureNanF(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<NanF>(entity =>
            {
                // Rows are keyed by code plus sequence, so one NAN_F_NAN_COD can appear many times
                // with distinct NAN_F_SEQ values under the constraint nan_f_pk.
                entity.HasKey(e => new { e.NanFNanCod, e.NanFSeq })
                    .HasName("nan_f_pk");

                entity.ToTable("NAN_F");

                // Non-Unicode with fixed length 8 gives a char(8)-style column, so on SQL Server
                // shorter codes are stored space-padded.
                entity.Property(e => e.NanFNanCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("NAN_F_NAN_COD");

                entity.Property(e => e.NanFSeq).HasColumnName("NAN_F_SEQ");

                entity.Property(e => e.NanFDescr)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("NAN_F_DESCR");
            });
        }
    }
}
