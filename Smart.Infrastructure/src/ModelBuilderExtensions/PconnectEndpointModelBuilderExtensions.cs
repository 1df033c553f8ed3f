/*
 * Maps PconnectEndpoint to pconnect_endpoint for EF Core, with a string primary key and a path
 * column, both variable-length non-Unicode text. Both ConfigurePconnectEndpoint overloads forward
 * to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PconnectEndpointModelBuilderExtensions
    {
        public static void ConfigurePconnectEndpoint(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, tipoBinario: "image");
        }

        public static void ConfigurePconnectEndpoint(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<PconnectEndpoint>(entity =>
            {
                // The key constraint is named PK_PXC_EP. Because the id is varchar(50) without
                // IsFixedLength, ids are stored unpadded and compared as written.
                entity.HasKey(e => e.PconnectEndpointId).HasName("PK_PXC_EP");

                entity.ToTable("pconnect_endpoint");

                entity.Property(e => e.PconnectEndpointId)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("pconnect_endpoint_id");
                // Being non-Unicode, this varchar(255) column keeps only characters its
                // collation's code page can represent.
                entity.Property(e => e.PconnectEndpointPath)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pconnect_endpoint_path");
            });
        }
    }
}
