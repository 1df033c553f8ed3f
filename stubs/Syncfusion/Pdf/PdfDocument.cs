// Stands in for Syncfusion.Pdf.PdfDocument (Syncfusion PDF library): a new PDF on PdfSharpCore, with pages imported from loaded documents.
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Pdf
{
    public class PdfDocument : IDisposable
    {
        internal PdfSharpCore.Pdf.PdfDocument Interno { get; }

        public PdfDocument()
        {
            Interno = new PdfSharpCore.Pdf.PdfDocument();
        }

        internal PdfDocument(PdfSharpCore.Pdf.PdfDocument interno)
        {
            Interno = interno;
        }

        public void Save(Stream stream)
        {
            if (Interno.PageCount == 0)
            {
                // PdfSharpCore does not save a document without pages: the empty page tree is written here.
                PdfVazio.Escrever(stream);
                return;
            }
            Interno.Save(stream, false);
        }

        /// <summary>Acrescenta ao fim uma cópia da página do documento carregado.</summary>
        public void ImportPage(PdfLoadedDocument loadedDocument, int pageIndex)
        {
            Interno.AddPage(loadedDocument.ParaImportar.Pages[pageIndex]);
        }

        /// <summary>Acrescenta ao destino todas as páginas de cada documento, na ordem.</summary>
        public static void Merge(PdfDocument dest, PdfLoadedDocument[] sourceDocuments)
        {
            foreach (PdfLoadedDocument origem in sourceDocuments)
            {
                for (int i = 0; i < origem.Pages.Count; i++)
                {
                    dest.ImportPage(origem, i);
                }
            }
        }

        public void Close()
        {
            Close(false);
        }

        public void Close(bool completely)
        {
            Interno.Dispose();
        }

        public void Dispose()
        {
            Interno.Dispose();
        }
    }

    internal static class PdfVazio
    {
        public static void Escrever(Stream stream)
        {
            string[] objetos = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [] /Count 0 >>" };
            System.Text.StringBuilder pdf = new("%PDF-1.4\n");
            List<int> posicoes = new();
            for (int i = 0; i < objetos.Length; i++)
            {
                posicoes.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objetos[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objetos.Length + 1}\n0000000000 65535 f \n");
            foreach (int posicao in posicoes)
            {
                pdf.Append($"{posicao:D10} 00000 n \n");
            }
            pdf.Append($"trailer\n<< /Size {objetos.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public enum PdfPageOrientation
    {
        Portrait,
        Landscape
    }
}
