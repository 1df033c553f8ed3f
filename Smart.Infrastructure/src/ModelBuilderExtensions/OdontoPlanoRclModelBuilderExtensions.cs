/*
 * Maps OdontoPlanoRcl onto the odonto_plano_rcl table with a caller-assigned Id key, column names
 * and fixed-width non-Unicode code columns. Both ConfigureOdontoPlanoRcl overloads forward to
 * Configure, and the parameterless one passes "image", matching the other mapping classes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoPlanoRclModelBuilderExtensions
{
    public static void ConfigureOdontoPlanoRcl(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOdontoPlanoRcl(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoPlanoRcl>(entity =>
        {
            // Id is the primary key, and ValueGeneratedNever below means the caller supplies it.
            // The three Osm and Smm columns keep upper-case names.
            entity.HasKey(e => e.Id).HasName("pk_odonto_plano_rcl");
            entity.Property(e => e.OsmSerie).HasColumnName("OSM_SERIE");
            entity.Property(e => e.OsmNum).HasColumnName("OSM_NUM");
            entity.Property(e => e.SmmNum).HasColumnName("SMM_NUM");

            entity.ToTable("odonto_plano_rcl");

            entity.Property(e => e.Id)
                .ValueGeneratedNever()
                .HasColumnName("id");
            entity.Property(e => e.PlanoCod)
                .HasColumnName("plano_cod");
            // A fixed-width column of length 8, so a shorter code is stored padded to eight
            // characters.
            entity.Property(e => e.RclCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("rcl_cod");
            // Uses the datetime column type, like the date-time columns of odonto_plano.
            entity.Property(e => e.RclDthr)
                .HasColumnType("datetime")
                .HasColumnName("rcl_dthr");
            entity.Property(e => e.RclPac)
                .HasColumnName("rcl_pac");
            // A single fixed-width non-Unicode character, in the same form as the one-character
            // flag columns of odonto_plano.
            entity.Property(e => e.RclTpcod)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rcl_tpcod");
        });
    }
}
