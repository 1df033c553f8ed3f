/*
 * Maps the DaaiCfg entity onto table DAAI_CFG, keyed by the API key column alone, so each API key
 * has at most one configuration row. The ConfigureDaaiCfg overloads forward to Configure, which
 * sets the key name and the lengths and names of the four string columns during model building.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class DaaiCfgModelBuilderExtensions
{
    // Configure com tipo padrão "image" (banco MS)
    public static void ConfigureDaaiCfg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    // Configure com tipo informado explicitamente pelo provedor (ex.: Oracle BLOB)
    public static void ConfigureDaaiCfg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<DaaiCfg>(entity =>
        {
            // The key constraint is named daai_cfg_pk, and the table name is upper case while the
            // column names are lower case.
            entity.HasKey(e => e.DaaiCfgApikey).HasName("daai_cfg_pk");

            entity.ToTable("DAAI_CFG");

            entity.Property(e => e.DaaiCfgApikey)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("daai_cfg_apikey");
            entity.Property(e => e.DaaiCfgProfessional)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("daai_cfg_professional");
            // The two URL columns allow 500 characters, twice the 255 allowed for the key and
            // professional columns.
            entity.Property(e => e.DaaiCfgUrla)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("daai_cfg_urla");
            entity.Property(e => e.DaaiCfgUrlr)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("daai_cfg_urlr");
        });
    }
}
