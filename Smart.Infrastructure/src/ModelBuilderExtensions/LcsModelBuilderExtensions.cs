/*
 * Maps the Lcs entity onto the lcs table, which is keyed by a three-character code. ConfigureLcs
 * with no argument calls Configure with "image", and the other overload passes its argument
 * through. That string becomes the column type of the customization JSON column, which is the one
 * mapping here that depends on the caller. Every other column is a sized varchar or char.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LcsModelBuilderExtensions
{
    public static void ConfigureLcs(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Calling this again with another type replaces the earlier column type, because EF Core keeps
    /// the last value set on a property builder.
    /// </summary>
    public static void ConfigureLcs(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Lcs>(entity =>
        {
            // The primary key is the string code itself, so LcsStr must be unique and supplied by
            // the caller, and migrations name the constraint lcs_pk.
            entity.HasKey(e => e.LcsStr).HasName("lcs_pk");

            entity.ToTable("lcs");

            // This is a fixed char(3) column, so a two-letter code such as "AB" is stored padded
            // to three characters with a trailing space.
            entity.Property(e => e.LcsStr)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("lcs_str");

            // This one-character flag is a char(1) column, with no default value configured.
            entity.Property(e => e.LcsAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("lcs_ativo");

            // From here, the c-prefixed columns share one shape, varchar(200). They are variable
            // length, so unlike the char columns their values are not padded.
            entity.Property(e => e.LcsCbg)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_cbg");

            entity.Property(e => e.LcsCcfl)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_ccfl");

            entity.Property(e => e.LcsCcflh)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_ccflh");

            entity.Property(e => e.LcsCdb)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_cdb");

            entity.Property(e => e.LcsCfb)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_cfb");

            entity.Property(e => e.LcsCfbt)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_cfbt");

            entity.Property(e => e.LcsCfhds)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_cfhds");

            entity.Property(e => e.LcsCfl)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_cfl");

            entity.Property(e => e.LcsChd)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_chd");

            entity.Property(e => e.LcsChds)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_chds");

            // The column type follows the tipoBinario argument, which defaults to the legacy
            // SQL Server "image" binary type.
            entity.Property(e => e.LcsCustomizacaoJson)
                .HasColumnType(tipoBinario)
                .HasColumnName("lcs_customizacao_json");

            // The last two columns repeat the varchar(200) shape, and neither has a default value.
            entity.Property(e => e.LcsTbf)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_tbf");

            entity.Property(e => e.LcsTbsf)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("lcs_tbsf");
        });
    }
}
