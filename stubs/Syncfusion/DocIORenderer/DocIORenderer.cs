// Stands in for Syncfusion.DocIORenderer (Syncfusion document libraries): turns a document into a PDF.
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;

namespace Syncfusion.DocIORenderer
{
    public class DocIORenderer : IDisposable
    {
        /// <summary>As linhas do texto e as imagens em páginas do tamanho e das margens de cada seção.</summary>
        public PdfDocument ConvertToPDF(WordDocument document)
        {
            return new PdfDocument(Paginador.Gerar(document));
        }

        public void Dispose()
        {
        }
    }
}
