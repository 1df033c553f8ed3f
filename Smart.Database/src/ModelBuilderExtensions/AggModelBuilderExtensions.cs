/*
 * Maps the Agg entity onto the lowercase agg table, keyed by location code plus start time. Both
 * ConfigureAgg overloads route into Configure, and the parameterless one supplies "image". Only
 * the key, column names and types are set here, with no relationships or indexes.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class AggModelBuilderExtensions
{
    public static void ConfigureAgg(this ModelBuilder modelBuilder)
        => Configure(modelBuilder, "image");

    public static void ConfigureAgg(this ModelBuilder modelBuilder, string tipoBinario)
        => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Agg>(entity =>
        {
            // agg_pk allows at most one row per location and start datetime. Because datetime
            // rounds to about 3.33 ms, two starts closer than that can collide on the key.
            entity.HasKey(e => new { e.AggLocCod, e.AggDthrIni }).HasName("agg_pk");

            entity.ToTable("agg");

            entity.Property(e => e.AggLocCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agg_loc_cod");
            entity.Property(e => e.AggDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("agg_dthr_ini");
            entity.Property(e => e.AggCtfCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agg_ctf_cod");
            entity.Property(e => e.AggCtfTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agg_ctf_tipo");
            entity.Property(e => e.AggDthrFim)
                .HasColumnType("datetime")
                .HasColumnName("agg_dthr_fim");
            // These three columns take their SQL types from their CLR types by EF Core convention.
            entity.Property(e => e.AggGrupo).HasColumnName("agg_grupo");
            entity.Property(e => e.AggPsv).HasColumnName("agg_psv");
            entity.Property(e => e.AggVagas).HasColumnName("agg_vagas");
        });
    }
}
