/*
 * Maps Cli as a keyless EF Core entity over table CLI, with columns CLI_COD and CLI_NOME.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CliModelBuilderExtensions
{
    public static void ConfigureCli(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cli>(entity =>
        {
            entity.HasNoKey();

            // ToTable comes before the Property calls here, unlike its sibling mappings; order
            // within the builder does not affect the model.
            entity.ToTable("CLI");
            entity.Property(e => e.CliCod).HasColumnName("CLI_COD");
            entity.Property(e => e.CliNome).HasColumnName("CLI_NOME");
        });
    }
}
