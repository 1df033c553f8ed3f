/*
 * Maps RtcConju onto table rtc_conju, keyed by rtc_conju_id. It has several one-character flag
 * columns plus columns for arcada, hemiarco, sextante and local with no extra configuration. Both
 * overloads funnel into Configure, with the parameterless one supplying "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

#nullable disable
public static class RtcConjuModelBuilderExtensions
{
    public static void ConfigureRtcConju(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureRtcConju(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RtcConju>(entity =>
        {
            entity.HasKey(e => e.RtcConjuId).HasName("PK__rtc_conj__BAA7D37DD8EB157D");
    
            entity.ToTable("rtc_conju");
    
            // Ids are assigned by the application. RtcConjuSmk, RestricaoSmk1 and RestricaoSmk2
            // also carry an rtc_conju_id column, but no relationship to this table is configured
            // in these mappings.
            entity.Property(e => e.RtcConjuId)
                .ValueGeneratedNever()
                .HasColumnName("rtc_conju_id");
            // Properties without extra configuration take their column type from the CLR type of
            // the entity property.
            entity.Property(e => e.RtcConjuArcada).HasColumnName("rtc_conju_arcada");
            // Each flag column holds one variable-length non-Unicode character. EF does not check
            // the length before saving, so any length limit is left to the database.
            entity.Property(e => e.RtcConjuAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_conju_ativo");
            entity.Property(e => e.RtcConjuBloq)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_conju_bloq");
            entity.Property(e => e.RtcConjuDentes)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_conju_dentes");
            entity.Property(e => e.RtcConjuHemiarco).HasColumnName("rtc_conju_hemiarco");
            entity.Property(e => e.RtcConjuProfissional)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_conju_profissional");
            entity.Property(e => e.RtcConjuSextante).HasColumnName("rtc_conju_sextante");
            entity.Property(e => e.RtcConjuLocal).HasColumnName("rtc_conju_local");
        });
    }
}
