/*
 * Maps iLink to table I_LINK with no key and six explicitly named columns. ConfigureiLink forwards
 * to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class iLinkModelBuilderExtensions
{
    public static void ConfigureiLink(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<iLink>(entity =>
        {
            entity.HasNoKey();
            // These property names already equal their column names, but HasColumnName pins each
            // mapping, so renaming a property later still points it at the same column.
            entity.Property(e => e.DSC_COD).HasColumnName("DSC_COD");
            entity.Property(e => e.DSC_NOM).HasColumnName("DSC_NOM");
            entity.Property(e => e.ATR_NUM).HasColumnName("ATR_NUM");
            entity.Property(e => e.ATR_DESC).HasColumnName("ATR_DESC");
            entity.Property(e => e.FMT_TIPO).HasColumnName("FMT_TIPO");
            entity.Property(e => e.FMT_DESC).HasColumnName("FMT_DESC");

            entity.ToTable("I_LINK");
        });
    }
}
