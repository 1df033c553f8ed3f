/*
 * Maps the AdpCid entity onto the ADP_CID table, whose four-column key is made of two
 * type-and-code pairs. The first pair refers to an Adp row, and this mapping gives the second pair
 * no relationship. Both ConfigureAdpCid overloads forward to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AdpCidModelBuilderExtensions
{
    public static void ConfigureAdpCid(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureAdpCid(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<AdpCid>(entity =>
        {
            // The key column order follows this list, with the Adp pair first. Each Adp row can
            // hold a given AdpCCidTip and AdpCCidCod pair only once.
            entity.HasKey(e => new { e.AdpCAdpTipo, e.AdpCAdpCod, e.AdpCCidTip, e.AdpCCidCod })
                .HasName("adp_cid_pk");

            entity.ToTable("ADP_CID");

            entity.Property(e => e.AdpCAdpTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ADP_C_ADP_TIPO");
            entity.Property(e => e.AdpCAdpCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ADP_C_ADP_COD");
            entity.Property(e => e.AdpCCidTip)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ADP_C_CID_TIP");
            entity.Property(e => e.AdpCCidCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ADP_C_CID_COD");

            // The composite foreign key matches the principal key of Adp by position, so
            // AdpCAdpTipo and AdpCAdpCod must keep this order and types that fit that key.
            // ClientSetNull gives the adp_c_adp_fk constraint no cascade action.
            entity.HasOne(d => d.Adp)
                .WithMany(p => p.AdpCids)
                .HasForeignKey(d => new { d.AdpCAdpTipo, d.AdpCAdpCod })
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("adp_c_adp_fk");
        });
    }
}
