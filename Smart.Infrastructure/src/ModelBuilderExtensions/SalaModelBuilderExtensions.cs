/*
 * Maps the keyless Sala entity to table SALA with its code and description columns named.
 * ConfigureSala forwards to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class SalaModelBuilderExtensions
{
    public static void ConfigureSala(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Sala>(entity =>
        {
            entity.HasNoKey();

            // ToTable may come before the Property calls, since both configure the same entity
            // type.
            entity.ToTable("SALA");
            entity.Property(e => e.SalCod).HasColumnName("SAL_COD");
            entity.Property(e => e.SalDesc).HasColumnName("SAL_DESC");
        });
    }
}
