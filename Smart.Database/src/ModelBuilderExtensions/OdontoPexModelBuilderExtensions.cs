/*
 * Maps OdontoPex onto the odonto_pex table for EF Core. Both ConfigureOdontoPex overloads call
 * this class's Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class OdontoPexModelBuilderExtensions
{
    public static void ConfigureOdontoPex(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOdontoPex(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {

        modelBuilder.Entity<OdontoPex>(entity =>
        {
            // The constraint name must match the existing key exactly, or a migration will rename
            // it.
            entity.HasKey(e => e.OdontoPexCod).HasName("PK__odonto_p__68EB9EFDDC932BF2");

            entity.ToTable("odonto_pex");

            entity.Property(e => e.OdontoPexCod)
                .ValueGeneratedNever()
                .HasColumnName("odonto_pex_cod");
            // Unlike odonto_dthr, no column type is set here, so the provider's default mapping
            // applies.
            entity.Property(e => e.OdontoPexDthr)
                .HasColumnName("odonto_pex_dthr");
            entity.Property(e => e.OdontoPexOdontoCod).HasColumnName("odonto_pex_odonto_cod");
            entity.Property(e => e.OdontoPexPac).HasColumnName("odonto_pex_pac");
        });
    }
}
