/*
 * Maps Nwa to table NWA with an application-assigned id and two text columns. The ConfigureNwa
 * overloads forward to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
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
                entity.HasKey(e => e.NwaId)
                    .HasName("nwa_pk");

                entity.ToTable("NWA");

                // EF will neither generate NwaId nor expect the database to, so it must be set
                // before insert.
                entity.Property(e => e.NwaId)
                    .ValueGeneratedNever()
                    .HasColumnName("NWA_ID");

                // text is a large non-Unicode type and no HasMaxLength is set, so this mapping
                // does not bound the size of the description or the XML.
                entity.Property(e => e.NwaDescricao)
                    .HasColumnType("text")
                    .HasColumnName("NWA_DESCRICAO");

                entity.Property(e => e.NwaXml)
                    .HasColumnType("text")
                    .HasColumnName("NWA_XML");
            });
        }
    }
}
