/*
 * Maps the Etd entity onto the ETD table with a four-part composite key named etd_pk, fixed-length
 * code columns and two variable-length columns of up to 255 characters. Both ConfigureEtd
 * overloads route to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;

using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class EtdModelBuilderExtensions
{
    public static void ConfigureEtd(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureEtd(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Etd>(entity =>
        {
            // The key order is EtdCidTip, EtdCidCod, EtdTipo, EtdCod, and Find expects key values
            // in that order.
            entity.HasKey(e => new { e.EtdCidTip, e.EtdCidCod, e.EtdTipo, e.EtdCod }).HasName("etd_pk");
            // These three properties are mapped before ToTable, by column name only. Builder calls
            // accumulate, so their position does not change the model, and their types follow the
            // CLR properties.
            entity.Property(e => e.EtdDscr).HasColumnName("ETD_DSCR");
            entity.Property(e => e.EtdLet).HasColumnName("ETD_LET");
            entity.Property(e => e.EtdNum).HasColumnName("ETD_NUM");

            entity.ToTable("ETD");

            entity.Property(e => e.EtdCidTip)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ETD_CID_TIP");
            entity.Property(e => e.EtdCidCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ETD_CID_COD");
            entity.Property(e => e.EtdTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ETD_TIPO");
            entity.Property(e => e.EtdCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ETD_COD");
            entity.Property(e => e.EtdCalc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ETD_CALC");
            // ETD_DESCR is a separate column from ETD_DSCR above, and each is bound to its own
            // property.
            entity.Property(e => e.EtdDescr)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ETD_DESCR");
        });
    }
}
