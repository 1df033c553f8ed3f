/*
 * Maps the Eps entity to the eps table: a single-column key plus five fixed-width, non-Unicode
 * code columns. Calling ConfigureEps on the ModelBuilder registers the entire mapping in one
 * Entity<Eps> block.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class EpsModelBuilderExtensions
{
    public static void ConfigureEps(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Eps>(entity =>
        {
            entity.HasKey(e => e.EpsId).HasName("pk_eps");

            entity.ToTable("eps");

            entity.Property(e => e.EpsId).HasColumnName("eps_id");
            // HasMaxLength combined with IsFixedLength and IsUnicode(false) maps each of these to
            // a char(n) column rather than a variable-length Unicode one. Shorter values in the
            // wider columns below therefore come back space-padded to the full width.
            entity.Property(e => e.EpsSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("eps_smk_tipo");
            entity.Property(e => e.EpsSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("eps_smk_cod");
            entity.Property(e => e.EpsAmoCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("eps_amo_cod");
            entity.Property(e => e.EpsStrSolic)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("eps_str_solic");
            entity.Property(e => e.EpsEtiCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("eps_eti_cod");
        });
    }
}
