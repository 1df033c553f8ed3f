/*
 * Maps the PconnectEndpoint entity onto the pconnect_endpoint table, with a string key and one
 * path column. Both ConfigurePconnectEndpoint overloads hand off to Configure, which must run
 * while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class PconnectEndpointModelBuilderExtensions
    {
        public static void ConfigurePconnectEndpoint(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigurePconnectEndpoint(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<PconnectEndpoint>(entity =>
            {
                // Because this is a string key, the database does not generate its value, so
                // callers must supply the id, and inserting an id that already exists fails on
                // PK_PXC_EP.
                entity.HasKey(e => e.PconnectEndpointId)
                    .HasName("PK_PXC_EP");

                entity.ToTable("pconnect_endpoint");

                entity.Property(e => e.PconnectEndpointId)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("pconnect_endpoint_id");

                entity.Property(e => e.PconnectEndpointPath)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pconnect_endpoint_path");
            });
        }
    }
}
