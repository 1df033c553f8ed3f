/*
 * Maps the Nwa entity onto the NWA table with an application-assigned key and two large text
 * columns. Both ConfigureNwa overloads forward to Configure, the parameterless one passing
 * "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class NwaModelBuilderExtensions
{
    public static void ConfigureNwa(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureNwa(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Nwa>(entity =>
        {
            entity.HasKey(e => e.NwaId).HasName("nwa_pk");

            entity.ToTable("NWA");

            entity.Property(e => e.NwaId)
                .ValueGeneratedNever()
                .HasColumnName("NWA_ID");
            // text is SQL Server's older large-text type. The model sets no length limit on either
            // this column or NWA_XML.
            entity.Property(e => e.NwaDescricao)
                .HasColumnType("text")
                .HasColumnName("NWA_DESCRICAO");
            entity.Property(e => e.NwaXml)
                .HasColumnType("text")
                .HasColumnName("NWA_XML");
        });

    }
}
