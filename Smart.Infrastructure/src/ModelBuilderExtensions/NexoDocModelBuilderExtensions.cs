/*
 * Maps NexoDoc to table nexo_doc, keyed by an id together with a type string, and stores the PDF
 * content in a binary column. The ConfigureNexoDoc overloads forward to Configure, and the
 * parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class NexoDocModelBuilderExtensions
    {
        public static void ConfigureNexoDoc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureNexoDoc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<NexoDoc>(entity =>
            {
                // Composite key pk_nexo_doc allows the same nexo_doc_id once per nexo_doc_tipo, so
                // id 10 with two different types is two rows.
                entity.HasKey(e => new { e.NexoDocId, e.NexoDocTipo })
                    .HasName("pk_nexo_doc");

                entity.ToTable("nexo_doc");

                entity.Property(e => e.NexoDocId).HasColumnName("nexo_doc_id");

                entity.Property(e => e.NexoDocTipo)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("nexo_doc_tipo");

                entity.Property(e => e.NexoDocPdf)
                    .HasColumnType("image")
                    .HasColumnName("nexo_doc_pdf");
            });
        }
    }
}
