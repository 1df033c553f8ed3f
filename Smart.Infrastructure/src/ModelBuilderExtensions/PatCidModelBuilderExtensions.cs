/*
 * Tells EF Core how the PatCid entity maps onto the pat_cid table, with a two-part key and four
 * fixed-width non-Unicode text columns. Both ConfigurePatCid overloads forward to Configure, so
 * the same mapping results whichever one the model setup calls.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PatCidModelBuilderExtensions
    {
        public static void ConfigurePatCid(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, tipoBinario: "image");
        }

        public static void ConfigurePatCid(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<PatCid>(entity =>
            {
                // The key is the pair, so one PatCod may appear with many CidCod values but each
                // combination only once. The anonymous type's member order sets the key column
                // order.
                entity.HasKey(e => new { e.PatCod, e.CidCod }).HasName("pat_cid_pk");

                entity.ToTable("pat_cid");

                // Fixed length, non-Unicode and a max length together map to char(3) on SQL
                // Server, so a shorter value such as "AB" is stored padded as "AB ".
                entity.Property(e => e.PatCod)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_cod");
                entity.Property(e => e.CidCod)
                    .HasMaxLength(8)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("cid_cod");
                entity.Property(e => e.CidTip)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("cid_tip");
                entity.Property(e => e.PatCidAcao)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_cid_acao");
            });
        }
    }
}
