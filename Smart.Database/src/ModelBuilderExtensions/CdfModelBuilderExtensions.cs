/*
 * Maps the Cdf entity onto the CDF table, whose only columns set here are the three parts of its
 * composite primary key cdf_pk. The two ConfigureCdf overloads lead to Configure, and the
 * parameterless one supplies "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CdfModelBuilderExtensions
{
    public static void ConfigureCdf(this ModelBuilder modelBuilder)
    {

        ConfigureCdf(modelBuilder, "image");

    }

    public static void ConfigureCdf(this ModelBuilder modelBuilder, string tipoBinario)
    {

        Configure(modelBuilder, tipoBinario);

    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {

        modelBuilder.Entity<Cdf>(entity =>
        {
            // A row is identified only by all three values together, and the order of the
            // properties here is the column order of the key.
            entity.HasKey(e => new { e.CdfPsvCod, e.CdfCidCod, e.CdfCidTip }).HasName("cdf_pk");

            entity.ToTable("CDF");

            // No column type is set, so the provider picks one from the property's CLR type.
            entity.Property(e => e.CdfPsvCod)
                .HasColumnName("CDF_PSV_COD");
            entity.Property(e => e.CdfCidCod)
                .IsUnicode(false)
                .HasMaxLength(8)
                .IsFixedLength()
                .HasColumnName("CDF_CID_COD");
            entity.Property(e => e.CdfCidTip)
                .IsUnicode(false)
                .HasMaxLength(1)
                .IsFixedLength()
                .HasColumnName("CDF_CID_TIP");
        });
    }
}
