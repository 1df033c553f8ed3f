/*
 * Registers PatNaoEncontradoMV as a keyless entity over table PAT_NAO_ENCONTRADO_MV and gives
 * explicit names to three columns. ConfigurePatNaoEncontradoMV forwards to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PatNaoEncontradoMVModelBuilderExtensions
{
    public static void ConfigurePatNaoEncontradoMV(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<PatNaoEncontradoMV>(entity =>
        {
            entity.HasNoKey();
            // Any property not listed here keeps EF Core's convention, a column named exactly like
            // the property.
            entity.Property(e => e.AmbCod).HasColumnName("AMB_COD");
            entity.Property(e => e.NpmTipo).HasColumnName("NPM_TIPO");
            entity.Property(e => e.NpmSetor).HasColumnName("NPM_SETOR");

            entity.ToTable("PAT_NAO_ENCONTRADO_MV");
        });
    }
}
