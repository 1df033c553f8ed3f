/*
 * Maps the Esm entity to the ESM table with a composite key of EsmMed and EsmEsp. EsmEsp also acts
 * as the foreign key to the principal that exposes the Esms collection. Both ConfigureEsm
 * overloads delegate to Configure, which sets the key, the relationship and the columns in one
 * Entity<Esm> block.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class EsmModelBuilderExtensions
{
    public static void ConfigureEsm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureEsm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Esm>(entity =>
        {
            entity.HasKey(e => new { e.EsmMed, e.EsmEsp }).HasName("pk_esm");

            entity.ToTable("ESM");

            // ClientSetNull gives the database constraint no cascade rule. When a principal is
            // deleted, EF adjusts only the dependents it is tracking, and any other ESM rows are
            // left to the database's constraint check.
            entity.HasOne(d => d.EsmEspNavigation).WithMany(p => p.Esms)
                .HasForeignKey(d => d.EsmEsp)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("esm_esp_fk");

            entity.Property(e => e.EsmMed).HasColumnName("ESM_MED");
            entity.Property(e => e.EsmEsp)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESM_ESP");
            entity.Property(e => e.EsmCodRqe)
                .HasMaxLength(7)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESM_COD_RQE");
            entity.Property(e => e.EsmDefault)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESM_DEFAULT");
            entity.Property(e => e.EsmIndRqe)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESM_IND_RQE");
            // The database supplies S on insert when EF sends no value for this column, which
            // happens when the property holds its CLR default of null.
            entity.Property(e => e.EsmIndSus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("esm_ind_sus");
        });
    }
}
