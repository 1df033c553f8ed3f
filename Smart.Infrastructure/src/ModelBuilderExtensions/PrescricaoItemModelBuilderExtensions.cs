/*
 * Maps PrescricaoItem to table PRESCRICAO_ITEM with no primary key, so queries over it return
 * untracked rows. Five columns get explicit names, and ConfigurePrescricaoItem calls Configure
 * with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PrescricaoItemModelBuilderExtensions
{
    public static void ConfigurePrescricaoItem(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<PrescricaoItem>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.PrisPatCod).HasColumnName("PRIS_PAT_COD");
            entity.Property(e => e.PrisHspCod).HasColumnName("PRIS_HSP_COD");
            entity.Property(e => e.PrisPacCod).HasColumnName("PRIS_PAC_COD");
            // This column name is used exactly as written, with PRES_ and not PRIS_, and it must
            // match the table for reads to work.
            entity.Property(e => e.PresSituacao).HasColumnName("PRES_SITUACAO");
            entity.Property(e => e.PrisConsumo).HasColumnName("PRIS_CONSUMO");

            entity.ToTable("PRESCRICAO_ITEM");
        });
    }
}
