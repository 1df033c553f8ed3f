/*
 * Maps Alta as a keyless EF Core entity over table ALTA, with columns ALTA_ULT_NUM_IP,
 * ALTA_PAC_REG and ALTA_HSP_NUM.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AltaModelBuilderExtensions
{
    public static void ConfigureAlta(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Alta>(entity =>
        {
            // Without a key, EF can query these rows but can never update or delete them.
            entity.HasNoKey();
            entity.Property(e => e.AltaUltNumIp).HasColumnName("ALTA_ULT_NUM_IP");
            entity.Property(e => e.AltaPacReg).HasColumnName("ALTA_PAC_REG");
            entity.Property(e => e.AltaHspNum).HasColumnName("ALTA_HSP_NUM");

            entity.ToTable("ALTA");
        });
    }
}
