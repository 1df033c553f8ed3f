/*
 * Maps RtcConjuPrt onto table rtc_conju_prt, using the same columns as RtcConju except
 * rtc_conju_bloq. Its key is also rtc_conju_id but has its own constraint name. Because the table
 * is separate, a given id can exist in both tables independently. Both overloads funnel into
 * Configure, with the parameterless one supplying "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

#nullable disable
public static class RtcConjuPrtModelBuilderExtensions
{
    public static void ConfigureRtcConjuPrt(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureRtcConjuPrt(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RtcConjuPrt>(entity =>
        {
            entity.HasKey(e => e.RtcConjuId).HasName("PK__rtc_conj__BAA7D37D1570E2B8");
    
            entity.ToTable("rtc_conju_prt");
    
            // ValueGeneratedNever means every insert must carry an explicit rtc_conju_id.
            entity.Property(e => e.RtcConjuId)
                .ValueGeneratedNever()
                .HasColumnName("rtc_conju_id");
            entity.Property(e => e.RtcConjuArcada).HasColumnName("rtc_conju_arcada");
            // These are single-character non-Unicode flags of variable length, and EF leaves
            // enforcement of that length to the database.
            entity.Property(e => e.RtcConjuAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_conju_ativo");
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
