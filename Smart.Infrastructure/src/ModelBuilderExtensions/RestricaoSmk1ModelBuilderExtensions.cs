/*
 * Maps the RestricaoSmk1 entity onto table restricao_smk1 in an Entity Framework Core model. Both
 * ConfigureRestricaoSmk1 overloads end up in Configure. The parameterless overload passes "image"
 * as tipoBinario, and the other overload forwards its argument unchanged. Configure has to run
 * while the model is being built, so its mappings are in place before the context is first used.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

#nullable disable
public static class RestricaoSmk1ModelBuilderExtensions
{
    public static void ConfigureRestricaoSmk1(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureRestricaoSmk1(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RestricaoSmk1>(entity =>
        {
            // The key constraint name is set explicitly so the model carries that exact name
            // instead of one generated by EF.
            entity.HasKey(e => e.RtcConjuSmkId).HasName("PK__restrica__5B5BA569F81CD96D");
            entity.Property(e => e.OdontoDente).HasColumnName("ODONTO_DENTE");
            entity.Property(e => e.Denominador).HasColumnName("DENOMINADOR");
            entity.Property(e => e.OdontoArcada).HasColumnName("ODONTO_ARCADA");
            entity.Property(e => e.OdontoHemiarco).HasColumnName("ODONTO_HEMIARCO");
            entity.Property(e => e.OdontoSextante).HasColumnName("ODONTO_SEXTANTE");
            entity.Property(e => e.OdontoLocal).HasColumnName("ODONTO_LOCAL");
    
            entity.ToTable("restricao_smk1");
    
            // ValueGeneratedNever means the caller must set RtcConjuSmkId before inserting,
            // because EF will not ask the database for a value.
            entity.Property(e => e.RtcConjuSmkId)
                .ValueGeneratedNever()
                .HasColumnName("rtc_conju_smk_id");
            entity.Property(e => e.RtcConjuId).HasColumnName("rtc_conju_id");
            // A fixed length of 8 with IsUnicode(false) gives a char(8)-style column. Values
            // shorter than 8 characters are padded by that column type.
            entity.Property(e => e.RtcConjuSmk)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rtc_conju_smk");
        });
    }
}
