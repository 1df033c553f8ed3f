/*
 * Maps Ip onto table IP as a keyless entity with seven IP_-prefixed columns. ConfigureIp calls
 * Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class IpModelBuilderExtensions
{
    public static void ConfigureIp(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ip>(entity =>
        {
            // Because the entity is keyless, EF Core does not resolve identity, and duplicate rows
            // from IP stay as distinct objects.
            entity.HasNoKey();
            entity.Property(e => e.IpObservacao).HasColumnName("IP_OBSERVACAO");
            entity.Property(e => e.IpRioId).HasColumnName("IP_RIO_ID");
            // The property IpHepid maps to IP_HEPID as a single word, while its neighbours
            // IP_RIO_ID and IP_PAC_REG are split, so keep each string as written.
            entity.Property(e => e.IpHepid).HasColumnName("IP_HEPID");
            entity.Property(e => e.IpPacReg).HasColumnName("IP_PAC_REG");
            entity.Property(e => e.IpNum).HasColumnName("IP_NUM");
            entity.Property(e => e.IpStrCod).HasColumnName("IP_STR_COD");
            entity.Property(e => e.IpHspNum).HasColumnName("IP_HSP_NUM");

            entity.ToTable("IP");
        });
    }
}
