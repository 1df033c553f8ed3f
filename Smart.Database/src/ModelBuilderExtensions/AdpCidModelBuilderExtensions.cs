/*
 * Maps the AdpCid entity onto the ADP_CID table for Entity Framework Core, with a four-column
 * composite key, fixed-width non-Unicode key columns and a many-to-one link to Adp. Both
 * ConfigureAdpCid overloads lead to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AdpCidModelBuilderExtensions
    {
        public static void ConfigureAdpCid(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Lets the caller choose the tipoBinario value that is handed on to Configure.
        /// </summary>
        public static void ConfigureAdpCid(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {


            modelBuilder.Entity<AdpCid>(entity =>
            {
                // The key combines the two columns that point at the parent ADP row with the two
                // CID columns, so one parent can be linked to many CID codes but to each pairing
                // only once.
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

                // No principal key is named, so this foreign key targets the composite primary key
                // of ADP. The widths of 1 and 8 set above match AdpTipo and AdpCod there.
                entity.HasOne(d => d.Adp)
                    .WithMany(p => p.AdpCids)
                    .HasForeignKey(d => new { d.AdpCAdpTipo, d.AdpCAdpCod })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("adp_c_adp_fk");
            });
        }
    }
}
