/*
 * Maps Apcp as a keyless EF Core entity over table APCP, with its two FILIAL_PRAPTOR columns for
 * STR and LOC codes.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ApcpModelBuilderExtensions
{
    public static void ConfigureApcp(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Apcp>(entity =>
        {
            // No key is declared, so these rows are read-only to EF and never tracked.
            entity.HasNoKey();
            entity.Property(e => e.ApcpFilialPraptorStrCod).HasColumnName("APCP_FILIAL_PRAPTOR_STR_COD");
            entity.Property(e => e.ApcpFilialPraptorLocCod).HasColumnName("APCP_FILIAL_PRAPTOR_LOC_COD");

            entity.ToTable("APCP");
        });
    }
}
