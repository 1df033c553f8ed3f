/*
 * Maps OdontoPex to odonto_pex with an explicit key name and four columns, and declares no
 * relationships. The ConfigureOdontoPex overloads forward to Configure, and the parameterless one
 * passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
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
                entity.HasKey(e => e.OdontoPexCod).HasName("PK__odonto_p__68EB9EFDDC932BF2");

                entity.ToTable("odonto_pex");

                // Because of ValueGeneratedNever, OdontoPexCod has to be set by the application
                // before insert.
                entity.Property(e => e.OdontoPexCod)
                    .ValueGeneratedNever()
                    .HasColumnName("odonto_pex_cod");
                // No column type is set here, so the provider's default for the property's CLR
                // type is used.
                entity.Property(e => e.OdontoPexDthr).HasColumnName("odonto_pex_dthr");
                entity.Property(e => e.OdontoPexOdontoCod).HasColumnName("odonto_pex_odonto_cod");
                entity.Property(e => e.OdontoPexPac).HasColumnName("odonto_pex_pac");
            });
        }
    }
}
