/*
 * Holds three values, and PdfPdeNum and PdfNanCod match Pde's PdeNum and PdeNanCod types.
 */
namespace Smart.Domain.Entities;

public class Pdf
{
    public int PdfPdeNum { get; set; }

    public string PdfNanCod { get; set; }

    public int PdfNanFSeq { get; set; }
}
