/*
 * Maps Ord onto table ORD as a keyless entity with four ORD_-prefixed columns. ConfigureOrd calls
 * Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OrdModelBuilderExtensions
{
    public static void ConfigureOrd(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ord>(entity =>
        {
            // Keyless, so ORD rows are read without change tracking and cannot be persisted
            // through SaveChanges.
            entity.HasNoKey();
            entity.Property(e => e.OrdOrgCod).HasColumnName("ORD_ORG_COD");
            entity.Property(e => e.OrdNum).HasColumnName("ORD_NUM");
            entity.Property(e => e.OrdIte).HasColumnName("ORD_ITE");
            // ORD_FAPR_DESC_LISTA is bound as a single scalar column. Its CLR type comes from the
            // property, not from this call.
            entity.Property(e => e.OrdFaprDescLista).HasColumnName("ORD_FAPR_DESC_LISTA");

            entity.ToTable("ORD");
        });
    }
}
