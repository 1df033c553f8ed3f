/*
 * Maps the Acs entity onto the ACS table, where each row joins one AcsFncCodNavigation principal
 * to one AcsGrpCodNavigation principal. The two key columns also serve as the foreign keys, so a
 * given pair of codes can be stored only once. Each row also holds validity dates and a few short
 * text columns. Both ConfigureAcs overloads forward to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AcsModelBuilderExtensions
{
    public static void ConfigureAcs(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureAcs(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Acs>(entity =>
        {
            entity.HasKey(e => new { e.AcsFncCod, e.AcsGrpCod })
                .HasName("acs_pk");

            entity.ToTable("ACS");

            // Fixed-length and non-Unicode, so the column is a padded fixed-width type, and a code
            // shorter than 8 characters is stored padded to that width.
            entity.Property(e => e.AcsFncCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ACS_FNC_COD");
            entity.Property(e => e.AcsGrpCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ACS_GRP_COD");
            entity.Property(e => e.AcsDtFimVigencia)
                .HasColumnType("datetime")
                .HasColumnName("ACS_DT_FIM_VIGENCIA");
            entity.Property(e => e.AcsDtIniVigencia)
                .HasColumnType("datetime")
                .HasColumnName("ACS_DT_INI_VIGENCIA");
            entity.Property(e => e.AcsIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ACS_IND_VERAO");
            entity.Property(e => e.AcsNivel)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ACS_NIVEL");
            entity.Property(e => e.AcsUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("ACS_UTC");

            // ClientSetNull puts no cascade action on the acs_fnc_fk constraint in the database.
            // Each principal reaches its many Acs rows through its Acs collection.
            entity.HasOne(d => d.AcsFncCodNavigation)
                .WithMany(p => p.Acs)
                .HasForeignKey(d => d.AcsFncCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("acs_fnc_fk");

            // The second relationship uses the same delete rule. AcsGrpCod, which is also the
            // second key column, is its foreign key under acs_grp_fk.
            entity.HasOne(d => d.AcsGrpCodNavigation)
                .WithMany(p => p.Acs)
                .HasForeignKey(d => d.AcsGrpCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("acs_grp_fk");
        });
    }
}
