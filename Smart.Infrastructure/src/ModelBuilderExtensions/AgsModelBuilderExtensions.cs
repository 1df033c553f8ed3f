/*
 * Registers Ags as keyless and reads AGS_MAT_PADRONIZADO, AGS_STATUS, AGS_PAC, AGS_HSP and AGS_PSC
 * from table AGS.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AgsModelBuilderExtensions
{
    /// <summary>
    /// Entry point; it hands "image" to Configure as tipoBinario.
    /// </summary>
    public static void ConfigureAgs(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ags>(entity =>
        {
            // Keyless, so EF can query these rows but SaveChanges cannot write them.
            entity.HasNoKey();
            entity.Property(e => e.AgsMatPadronizado).HasColumnName("AGS_MAT_PADRONIZADO");
            entity.Property(e => e.AgsStatus).HasColumnName("AGS_STATUS");
            entity.Property(e => e.AgsPac).HasColumnName("AGS_PAC");
            entity.Property(e => e.AgsHsp).HasColumnName("AGS_HSP");
            entity.Property(e => e.AgsPsc).HasColumnName("AGS_PSC");

            entity.ToTable("AGS");
        });
    }
}
