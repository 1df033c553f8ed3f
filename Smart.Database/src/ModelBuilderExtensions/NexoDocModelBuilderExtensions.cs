/*
 * Maps NexoDoc onto the nexo_doc table with a composite key and a binary PDF column. Both
 * ConfigureNexoDoc overloads forward to Configure, the parameterless one passing "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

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
            // The key is NexoDocId then NexoDocTipo, so one id can have one row per type. By
            // convention EF does not treat composite key parts as database-generated.
            entity.HasKey(e => new { e.NexoDocId, e.NexoDocTipo }).HasName("pk_nexo_doc");

            entity.ToTable("nexo_doc");

            entity.Property(e => e.NexoDocId)
                .HasColumnName("nexo_doc_id");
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
