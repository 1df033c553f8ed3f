/*
 * Maps CnDeExternoCcih as a keyless entity over table CN_DE_EXTERNO_CCIH, with the columns
 * CNDEEX_EQ, CNDEEX_EXTERNO and CNDEEX_ATIVO_INATIVO_ALL.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CnDeExternoCcihModelBuilderExtensions
{
    public static void ConfigureCnDeExternoCcih(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CnDeExternoCcih>(entity =>
        {
            // No key, so EF reads these rows only and never tracks them.
            entity.HasNoKey();
            entity.Property(e => e.CndeexEq).HasColumnName("CNDEEX_EQ");
            entity.Property(e => e.CndeexExterno).HasColumnName("CNDEEX_EXTERNO");
            entity.Property(e => e.CndeexAtivoInativoAll).HasColumnName("CNDEEX_ATIVO_INATIVO_ALL");

            entity.ToTable("CN_DE_EXTERNO_CCIH");
        });
    }
}
