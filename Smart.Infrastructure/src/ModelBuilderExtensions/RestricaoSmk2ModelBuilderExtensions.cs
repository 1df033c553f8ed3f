/*
 * Maps RestricaoSmk2 onto table restricao_smk2. It uses the same key, rtc_conju_id and code
 * columns as RestricaoSmk1 but has no ODONTO_* or DENOMINADOR mappings. Both overloads funnel into
 * Configure, with the parameterless one defaulting tipoBinario to "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

#nullable disable
public static class RestricaoSmk2ModelBuilderExtensions
{
    public static void ConfigureRestricaoSmk2(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureRestricaoSmk2(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RestricaoSmk2>(entity =>
        {
            entity.HasKey(e => e.RtcConjuSmkId).HasName("PK__restrica__5B5BA569968609A4");

            entity.ToTable("restricao_smk2");

            // There is no value generation, so each RtcConjuSmkId comes from the application. Two
            // new entities that share an id clash in the change tracker.
            entity.Property(e => e.RtcConjuSmkId)
                .ValueGeneratedNever()
                .HasColumnName("rtc_conju_smk_id");
            entity.Property(e => e.RtcConjuId).HasColumnName("rtc_conju_id");
            entity.Property(e => e.RtcConjuSmk)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rtc_conju_smk");
        });
    }
}
