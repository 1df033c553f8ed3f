/*
 * Maps the Acs model onto the ACS table for Entity Framework Core: a two-part key, fixed- and
 * variable-length non-Unicode text, datetime validity dates, and two foreign keys. The
 * ConfigureAcs overloads forward to Configure, and the parameterless one passes "image" as
 * tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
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
                // Both key columns are also the foreign keys set up below. Each ACS row therefore
                // joins one Fnc to one Grp, and a given Fnc and Grp pair appears at most once.
                entity.HasKey(e => new { e.AcsFncCod, e.AcsGrpCod }).HasName("acs_pk");

                entity.ToTable("ACS");
                // IsFixedLength with length 8 makes a fixed-length char(8) column, so on SQL
                // Server a code shorter than 8 characters is stored padded with trailing spaces.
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

                // AcsIndVerao is fixed-length with one character, while AcsNivel below has the
                // same length but is variable-length.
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

                // ClientSetNull puts no cascading action on the database constraint. Deleting an
                // Fnc or Grp that still has ACS rows then fails in the database unless those rows
                // are handled first. The inverse collection on both Fnc and Grp is named Acs.
                entity.HasOne(d => d.AcsFncCodNavigation).WithMany(p => p.Acs)
                .HasForeignKey(d => d.AcsFncCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("acs_fnc_fk");

                entity.HasOne(d => d.AcsGrpCodNavigation).WithMany(p => p.Acs)
                .HasForeignKey(d => d.AcsGrpCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("acs_grp_fk");
            });
        }
    }
}
