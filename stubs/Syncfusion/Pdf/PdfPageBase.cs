// Stands in for Syncfusion.Pdf page types (Syncfusion PDF library): a page of a loaded PDF, its text extracted with PdfPig.
using Syncfusion.Pdf.Parsing;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace Syncfusion.Pdf
{
    public abstract class PdfPageBase
    {
        public abstract string ExtractText();

        public abstract string ExtractText(bool IsLayout);
    }

    public class PdfLoadedPage : PdfPageBase
    {
        internal PdfLoadedPage(PdfLoadedDocument documento, int indice)
        {
            Documento = documento;
            Indice = indice;
        }

        internal PdfLoadedDocument Documento { get; }

        /// <summary>Posição da página, a partir de 0.</summary>
        internal int Indice { get; }

        public override string ExtractText() => ExtractText(false);

        /// <summary>O texto na ordem em que a página o desenha, linha a linha.</summary>
        public override string ExtractText(bool IsLayout)
        {
            UglyToad.PdfPig.Content.Page pagina = Documento.ParaTexto.GetPage(Indice + 1);
            return ContentOrderTextExtractor.GetText(pagina);
        }
    }
}
