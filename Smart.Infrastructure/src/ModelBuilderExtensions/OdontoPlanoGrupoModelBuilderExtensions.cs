/*
 * Maps OdontoPlanoGrupo onto table ODONTO_PLANO_GRUPO as a keyless entity with one named column.
 * ConfigureOdontoPlanoGrupo forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoPlanoGrupoModelBuilderExtensions
{
    public static void ConfigureOdontoPlanoGrupo(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoPlanoGrupo>(entity =>
        {
            entity.HasNoKey();
            // Other properties, if any, fall back to their own names as column names unless they
            // are configured elsewhere.
            entity.Property(e => e.OdontoCod).HasColumnName("ODONTO_COD");

            entity.ToTable("ODONTO_PLANO_GRUPO");
        });
    }
}
