/*
 * Maps the Lga entity onto the lga table as a keyless entity type. Unlike the other mappings,
 * ConfigureLga takes no binary-type argument and configures the entity directly.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LgaModelBuilderExtensions
{
    public static void ConfigureLga(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Lga>(entity =>
        {
            // Without a key, EF Core can query lga rows but does not track them, so they cannot be
            // inserted, updated or deleted through SaveChanges.
            entity.HasNoKey();

            entity.ToTable("lga");

            entity.Property(e => e.LgaNum).HasColumnName("lga_num");
            entity.Property(e => e.LgaAtrDsc).HasColumnName("lga_atr_dsc");
            entity.Property(e => e.LgaAtrNum).HasColumnName("lga_atr_num");
            entity.Property(e => e.LgaTipo)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("lga_tipo");
            entity.Property(e => e.LgaCor).HasColumnName("lga_cor");
            entity.Property(e => e.LgaTitulo)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("lga_titulo");
            entity.Property(e => e.LgaTamanho).HasColumnName("lga_tamanho");
            entity.Property(e => e.LgaImgCod).HasColumnName("lga_img_cod");
        });
    }
}
