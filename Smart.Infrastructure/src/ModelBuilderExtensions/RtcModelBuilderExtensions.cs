/*
 * Maps the RtcLan entity onto the rtc_lan table for Entity Framework Core, setting the column
 * names, the primary key and the SQL shape of each text column. Both ConfigureRtc overloads call
 * Configure, which does all the mapping inside one Entity<RtcLan> call. The overload without
 * arguments passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

 public static class RtcModelBuilderExtensions
{
    public static void ConfigureRtc(this ModelBuilder modelBuilder)
    {
        // Unqualified, this call binds to the Configure of this class. The sibling classes declare
        // the same Configure signature, so callers elsewhere use ConfigureRtc to pick this entity.
        Configure(modelBuilder, "image");
    }
    public static void ConfigureRtc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RtcLan>(entity =>
        {
            // The explicit constraint name makes migrations match this primary key instead of the
            // conventional PK_rtc_lan.
            entity.HasKey(e => e.RtcId).HasName("PK__rtc_lan__27DB668D35D05420");

            entity.ToTable("rtc_lan");

            // With ValueGeneratedNever, EF Core expects the caller to set RtcId before insert and
            // does not ask the database for a value.
            entity.Property(e => e.RtcId).ValueGeneratedNever().HasColumnName("rtc_id");
            // Fixed length, non-Unicode and length 3 give char(3) on SQL Server. Shorter values
            // are padded, so "AB" reads back as "AB " with a trailing space.
            entity.Property(e => e.RctUnidade)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("rct_unidade");
            entity.Property(e => e.RtcArcada).HasColumnName("rtc_arcada");
            entity.Property(e => e.RtcAtivo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_ativo");
            // There is no IsFixedLength here, so this column is varchar(1) and its values are not
            // padded, unlike rtc_ativo.
            entity.Property(e => e.RtcDentes)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_dentes");
            entity.Property(e => e.RtcHemiarco).HasColumnName("rtc_hemiarco");
            entity.Property(e => e.RtcIntervalo).HasColumnName("rtc_intervalo");
            entity.Property(e => e.RtcOgpId).HasColumnName("rtc_ogp_id");
            entity.Property(e => e.RtcProfissional)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_profissional");
            entity.Property(e => e.RtcQtdDia).HasColumnName("rtc_qtd_dia");
            entity.Property(e => e.RtcQtdLanc).HasColumnName("rtc_qtd_lanc");
            entity.Property(e => e.RtcSmk)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("rtc_smk");
            entity.Property(e => e.RtcSextante).HasColumnName("rtc_sextante");
            entity.Property(e => e.RtcTipo).HasColumnName("rtc_tipo");
            entity.Property(e => e.RtcLocal).HasColumnName("rtc_local");
        });
    }
}
