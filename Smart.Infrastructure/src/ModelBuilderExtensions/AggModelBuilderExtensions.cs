/*
 * Maps the Agg entity onto the agg table, using a composite primary key, fixed-length non-Unicode
 * code columns and datetime time columns. The ConfigureAgg overloads route to one Configure
 * method, and the parameterless overload passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class AggModelBuilderExtensions
    {
        public static void ConfigureAgg(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureAgg(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Agg>(entity =>
            {
                // Composite key in the order location code, then start time. Two rows with
                // location "A01" and different start times can coexist, but a second row with the
                // same location and the same start time violates agg_pk.
                entity.HasKey(e => new { e.AggLocCod, e.AggDthrIni }).HasName("agg_pk");

                entity.ToTable("agg");

                entity.Property(e => e.AggLocCod).HasColumnName("agg_loc_cod").HasMaxLength(3).IsUnicode(false).IsFixedLength();

                entity.Property(e => e.AggDthrIni).HasColumnName("agg_dthr_ini").HasColumnType("datetime");

                entity.Property(e => e.AggCtfCod).HasColumnName("agg_ctf_cod").HasMaxLength(5).IsUnicode(false).IsFixedLength();

                // A single-character, fixed-length, non-Unicode type code.
                entity.Property(e => e.AggCtfTipo).HasColumnName("agg_ctf_tipo").HasMaxLength(1).IsUnicode(false).IsFixedLength();

                entity.Property(e => e.AggDthrFim).HasColumnName("agg_dthr_fim").HasColumnType("datetime");

                entity.Property(e => e.AggGrupo).HasColumnName("agg_grupo");

                entity.Property(e => e.AggPsv).HasColumnName("agg_psv");

                entity.Property(e => e.AggVagas).HasColumnName("agg_vagas");
            });
        }
    }
}
