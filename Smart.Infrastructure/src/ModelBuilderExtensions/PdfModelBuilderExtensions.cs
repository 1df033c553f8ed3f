/*
 * Maps the Pdf entity onto the PDF table with a three-part primary key and explicit column names.
 * Its entry points are built the same way: both ConfigurePdf overloads forward to Configure, and
 * the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PdfModelBuilderExtensions
    {
        public static void ConfigurePdf(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// The unqualified call resolves to this class's Configure.
        /// </summary>
        public static void ConfigurePdf(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Smart.Domain.Entities.Pdf>(entity =>
            {
                // The key order PdfPdeNum, PdfNanCod, PdfNanFSeq sets the column order of pdf_pk.
                // By convention EF generates no values for composite keys, so all three parts must
                // be set before insert.
                entity.HasKey(e => new { e.PdfPdeNum, e.PdfNanCod, e.PdfNanFSeq })
                      .HasName("pdf_pk");

                entity.ToTable("PDF");

                entity.Property(e => e.PdfPdeNum)
                      .HasColumnName("PDF_PDE_NUM");

                // Stored as an 8-character non-Unicode fixed-width value, so shorter codes come
                // back space-padded.
                entity.Property(e => e.PdfNanCod)
                      .HasMaxLength(8)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasColumnName("PDF_NAN_COD");

                entity.Property(e => e.PdfNanFSeq)
                      .HasColumnName("PDF_NAN_F_SEQ");
            });
        }
    }
}
