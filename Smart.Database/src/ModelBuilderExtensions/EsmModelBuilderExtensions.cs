/*
 * Maps the Esm entity onto the ESM table for Entity Framework Core. Configure sets a composite key
 * of EsmMed and EsmEsp, several fixed-width one-character flag columns, a database default for
 * esm_ind_sus, and a many-to-one link through EsmEsp to the entity behind EsmEspNavigation. The
 * ConfigureEsm overloads only forward to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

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

    public static void Configure(this ModelBuilder modelBuilder,string tipoBinario)
    {
        modelBuilder.Entity<Esm>(entity =>
        {
            // There is one row per pair of EsmMed and EsmEsp, and the key constraint is named
            // pk_esm.
            entity.HasKey(e => new { e.EsmMed, e.EsmEsp }).HasName("pk_esm");

            entity.ToTable("ESM");

            entity.Property(e => e.EsmMed).HasColumnName("ESM_MED");
            // EsmEsp is part of the key and is also the foreign key used by the relationship
            // below.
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
            // With a default of "S", EF leaves a null EsmIndSus out of the INSERT, so the database
            // stores "S".
            entity.Property(e => e.EsmIndSus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("esm_ind_sus");

            // Each Esm points to one EsmEspNavigation, which lists it in Esms. ClientSetNull puts
            // no cascade on the database constraint esm_esp_fk, so any rows not handled by EF
            // block deletion of the referenced row.
            entity.HasOne(d => d.EsmEspNavigation).WithMany(p => p.Esms)
                .HasForeignKey(d => d.EsmEsp)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("esm_esp_fk");
        });
    }
}
