/*
 * Extracts one page from a Base64 PDF, either by zero-based index or by searching page text for
 * keywords tied to a document type, and merges several Base64 PDFs into one. Each path decodes
 * Base64 into a MemoryStream, loads it with Syncfusion, imports pages into a new PdfDocument,
 * saves it to memory and re-encodes it. ExtrairPagina tries the index first and falls back to the
 * keyword search.
 */
using Smart.Application.Extensao;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;

public static class PdfHelper
{
    public static string ExtrairPagina(string pdfBase64, int indice, string tipo)
    {
        try
        {
            // Prioriza o índice informado pelo chamador; em caso de falha, procura a página pelo tipo.
            return ExtrairPaginaPorIndice(pdfBase64, indice);
        }
        catch
        {
            // Any exception from the index path lands here, including the out-of-range error, so
            // the input is decoded again and only the type search's exception reaches the caller.
            return ExtrairPaginaPorTipo(pdfBase64, tipo);
        }
    }

    public static string ExtrairPaginaPorIndice(string pdfBase64, int indice)
    {
        using var inputStream = new MemoryStream(Convert.FromBase64String(pdfBase64));
        using var originalPdf = new PdfLoadedDocument(inputStream);

        // The check is zero-based but the message shows indice + 1: indice 3 on a 3-page file
        // reports (4) and 3 pages.
        if (indice < 0 || indice >= originalPdf.Pages.Count)
            throw new SmartErrorException($"Índice de página inválido ({indice + 1}). O documento contém {originalPdf.Pages.Count} página(s).");

        using var novaPdf = new PdfDocument();
        novaPdf.ImportPage(originalPdf, indice);

        using var outputStream = new MemoryStream();
        novaPdf.Save(outputStream);
        return Convert.ToBase64String(outputStream.ToArray());
    }

    public static string ExtrairPaginaPorTipo(string pdfBase64, string tipo)
    {
        using var inputStream = new MemoryStream(Convert.FromBase64String(pdfBase64));
        using var originalPdf = new PdfLoadedDocument(inputStream);

        for (int i = 0; i < originalPdf.Pages.Count; i++)
        {
            string texto = (originalPdf.Pages[i] as PdfLoadedPage)!.ExtractText()?.ToUpperInvariant() ?? "";

            // Pages are scanned in order and the first match is returned.
            if (VerificarTipoNoTexto(tipo, texto))
            {
                using var novaPdf = new PdfDocument();
                novaPdf.ImportPage(originalPdf, i);

                using var outputStream = new MemoryStream();
                novaPdf.Save(outputStream);
                return Convert.ToBase64String(outputStream.ToArray());
            }
        }

        throw new SmartErrorException($"Nenhuma página correspondente ao tipo '{tipo}' encontrada no PDF.");
    }

    /// <summary>
    /// Carrega cada PDF, cria um documento de saída e aplica PdfDocument.Merge no formato de array.
    /// </summary>
    public static string ConcatenarPdfsBase64(params string[] pdfsBase64)
    {
        var streams = new List<MemoryStream>();
        var docs = new List<PdfLoadedDocument>();

        try
        {
            foreach (var pdfBase64 in pdfsBase64)
            {
                // Blank entries are skipped, so the output is built only from the non-blank
                // inputs.
                if (string.IsNullOrWhiteSpace(pdfBase64))
                    continue;

                var inputStream = new MemoryStream(Convert.FromBase64String(pdfBase64));
                streams.Add(inputStream);
                docs.Add(new PdfLoadedDocument(inputStream));
            }

            using var result = new PdfDocument();
            PdfDocument.Merge(result, docs.ToArray());

            using var outputStream = new MemoryStream();
            result.Save(outputStream);
            return Convert.ToBase64String(outputStream.ToArray());
        }
        finally
        {
            // Runs even when decoding or loading a later input throws, releasing every document
            // and stream added so far.
            foreach (var doc in docs)
                doc.Close(true);
            foreach (var stream in streams)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Rules are tried in order, so a tipo with both COMPARECIMENTO and ACOMPANHANTE uses the first
    /// rule. A page mentioning ACOMPANHANTE never counts as COMPARECIMENTO, and a tipo with none of
    /// the three keywords matches nothing.
    /// </summary>
    private static bool VerificarTipoNoTexto(string tipo, string texto)
    {
        tipo = tipo?.ToUpperInvariant() ?? "";
        texto = texto?.ToUpperInvariant() ?? "";

        if (tipo.Contains("COMPARECIMENTO"))
            return texto.Contains("COMPARECIMENTO") && !texto.Contains("ACOMPANHANTE");

        if (tipo.Contains("ACOMPANHANTE"))
            return texto.Contains("ACOMPANHANTE");

        return tipo.Contains("ATESTADO") &&
               (texto.Contains("ATESTADO") || texto.Contains("REPOUSO") || texto.Contains("CUIDADOS"));
    }
}
