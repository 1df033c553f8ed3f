/*
 * Maps Optip onto table OPTIP as a keyless entity with seven OPTIP_-prefixed columns.
 * ConfigureOptip forwards to Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OptipModelBuilderExtensions
{
    public static void ConfigureOptip(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Optip>(entity =>
        {
            // With no key, the same row read twice yields two unrelated objects.
            entity.HasNoKey();
            entity.Property(e => e.OptipInteracao).HasColumnName("OPTIP_INTERACAO");
            // The numbered columns 2 to 4 and the unnumbered OPTIP_TICKET below are four separate
            // columns, each with its own property. Listing them out of order has no effect on the
            // model.
            entity.Property(e => e.OptipTicket2).HasColumnName("OPTIP_TICKET2");
            entity.Property(e => e.OptipTicket3).HasColumnName("OPTIP_TICKET3");
            entity.Property(e => e.OptipTicket4).HasColumnName("OPTIP_TICKET4");
            entity.Property(e => e.OptipRegra).HasColumnName("OPTIP_REGRA");
            entity.Property(e => e.OptipTicket).HasColumnName("OPTIP_TICKET");
            // A typo in any of these strings is not caught when the model is built. It fails only
            // when the database rejects the generated query.
            entity.Property(e => e.OptipContext).HasColumnName("OPTIP_CONTEXT");

            entity.ToTable("OPTIP");
        });
    }
}
