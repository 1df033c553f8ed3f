/*
 * Maps RtcConjuSmk onto table rtc_conju_smk. The ODONTO_*, CONJU_* and DENOMINADOR columns are
 * named in upper case, while the key, rtc_conju_id and the code column use lower case. Where the
 * database treats names case-sensitively, these names must match exactly. Both overloads funnel
 * into Configure, with the parameterless one supplying "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

#nullable disable
public static class RtcConjuSmkModelBuilderExtensions
{
    public static void ConfigureRtcConjuSmk(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureRtcConjuSmk(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RtcConjuSmk>(entity =>
        {
            // These upper-case mappings come before ToTable. EF builds the same model regardless
            // of the order of fluent calls inside this lambda.
            entity.HasKey(e => e.RtcConjuSmkId).HasName("PK__rtc_conj__5B5BA569CCA7108A");
            entity.Property(e => e.OdontoDente).HasColumnName("ODONTO_DENTE");
            entity.Property(e => e.ConjuSetor).HasColumnName("CONJU_SETOR");
            entity.Property(e => e.ConjuLocal).HasColumnName("CONJU_LOCAL");
            entity.Property(e => e.ConjuAtivo).HasColumnName("CONJU_ATIVO");
            entity.Property(e => e.Denominador).HasColumnName("DENOMINADOR");
            entity.Property(e => e.OdontoArcada).HasColumnName("ODONTO_ARCADA");
            entity.Property(e => e.OdontoHemiarco).HasColumnName("ODONTO_HEMIARCO");
            entity.Property(e => e.OdontoSextante).HasColumnName("ODONTO_SEXTANTE");

            entity.ToTable("rtc_conju_smk");

            entity.Property(e => e.RtcConjuSmkId)
                .ValueGeneratedNever()
                .HasColumnName("rtc_conju_smk_id");
            entity.Property(e => e.RtcConjuId).HasColumnName("rtc_conju_id");
            // The property RtcConjuSmk1 maps to column rtc_conju_smk. It has the same shape as in
            // RestricaoSmk1 and RestricaoSmk2: 8 fixed-length non-Unicode characters.
            entity.Property(e => e.RtcConjuSmk1)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rtc_conju_smk");
        });
    }
}
