/*
 * Maps OdontoRegiao onto table ODONTO_REGIAO as a keyless entity with four columns.
 * ConfigureOdontoRegiao calls Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoRegiaoModelBuilderExtensions
{
    public static void ConfigureOdontoRegiao(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoRegiao>(entity =>
        {
            entity.HasNoKey();
            // These two columns use the OGODONTO prefix, and the others use OR_ and TIPO_. None is
            // derived from the table name, so each must be written exactly.
            entity.Property(e => e.OgodontodenteCod).HasColumnName("OGODONTODENTE_COD");
            entity.Property(e => e.OgodontogramaCod).HasColumnName("OGODONTOGRAMA_COD");
            entity.Property(e => e.OrSituacao).HasColumnName("OR_SITUACAO");
            // Keyless rows are untracked, so edits to these values are not saved.
            entity.Property(e => e.TipoRegiaoNome).HasColumnName("TIPO_REGIAO_NOME");

            entity.ToTable("ODONTO_REGIAO");
        });
    }
}
