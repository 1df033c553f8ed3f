/*
 * Maps OdontoSituacao onto odonto_situacao for Entity Framework Core. The mapping has a
 * caller-assigned key, a name of up to 50 non-Unicode characters, a one-character fixed-length
 * type code and an Ausente flag. The overloads forward to Configure, which does the registration.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

public static class OdontoSituacaoModelBuilderExtensions
{
    public static void ConfigureOdontoSituacao(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOdontoSituacao(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoSituacao>(entity =>
        {
            entity.HasKey(e => e.SituacaoCod).HasName("pk_odonto_situacao");

            entity.ToTable("odonto_situacao");

            entity.Property(e => e.SituacaoCod)
                .ValueGeneratedNever()
                .HasColumnName("situacao_cod");
            // With a store default of false, EF leaves Ausente out of inserts while it holds
            // false, and the database then fills in false, so the stored value matches either way.
            entity.Property(e => e.Ausente)
                .HasDefaultValue(false)
                .HasColumnName("ausente");
            entity.Property(e => e.SituacaoNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("situacao_nome");
            entity.Property(e => e.SituacaoTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("situacao_tipo");
        });
    }
}
