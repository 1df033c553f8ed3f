/*
 * Maps TabelaSinal to table TABELA_SINAL as a keyless entity and names three columns.
 * ConfigureTabelaSinal calls Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class TabelaSinalModelBuilderExtensions
{
    public static void ConfigureTabelaSinal(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<TabelaSinal>(entity =>
        {
            entity.HasNoKey();
            // Without HasColumnName, the convention would look for a column called NomeTapinha
            // rather than NOME_TAPINHA; the same holds for the two properties below.
            entity.Property(e => e.NomeTapinha).HasColumnName("NOME_TAPINHA");
            entity.Property(e => e.TipoDenteCod).HasColumnName("TIPO_DENTE_COD");
            entity.Property(e => e.Posicao).HasColumnName("POSICAO");

            entity.ToTable("TABELA_SINAL");
        });
    }
}
