/*
 * Takes one page out of a Base64-encoded PDF and returns it as a new single-page PDF, also in
 * Base64, using Syncfusion's page import. ExtrairPagina tries the zero-based index first and, if
 * that throws for any reason, falls back to finding the page by its type. VerificarTipoNoTexto
 * compares a type label with page text without regard to case, and the first keyword found in the
 * type decides which rule applies.
 */
using Smart.Business.Extensao;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;

/// <summary>
/// https://help.syncfusion.com/document-processing/pdf/pdf-library/net/working-with-pdf/import-pdf
/// </summary>
public static partial class PdfHelper
{
    public static string ExtrairPagina(string pdfBase64, int indice, string tipo)
    {
        try
        {
            return ExtrairPaginaPorIndice(pdfBase64, indice);
        }
        catch
        {
            // Every exception ends up here, including bad Base64, an unreadable PDF and the index
            // range error thrown below.
            return ExtrairPaginaPorTipo(pdfBase64, tipo);
        }
    }
    public static string ExtrairPaginaPorIndice(string pdfBase64, int indice)
    {
        // 1. Converte Base64 → byte[]
        var bytesOrigem = Convert.FromBase64String(pdfBase64);

        using var streamOrigem = new MemoryStream(bytesOrigem);

        // 2. Carrega PDF original
        using var docOrigem = new PdfLoadedDocument(streamOrigem);

        // 3. Valida índice
        if (indice < 0 || indice >= docOrigem.Pages.Count)
            throw new SmartErrorException($"Índice de página inválido ({indice + 1}). O documento contém {docOrigem.Pages.Count} página(s).");

        // 4. Cria novo PDF
        using var docFinal = new PdfDocument();

        // 5. Importa apenas a página desejada
        docFinal.ImportPage(docOrigem, indice);

        // 6. Salva resultado
        using var memoria = new MemoryStream();
        docFinal.Save(memoria);

        var bytesFinal = memoria.ToArray();

        // 7. Retorna Base64
        return Convert.ToBase64String(bytesFinal);
    }

    private static bool VerificarTipoNoTexto(string tipo, string texto)
    {
        // Null inputs become empty strings, which contain no keyword and so give false.
        tipo = tipo?.ToUpperInvariant() ?? "";
        texto = texto?.ToUpperInvariant() ?? "";

        // 1. COMPARECIMENTO
        if (tipo.Contains("COMPARECIMENTO"))
        {
            // Text that also says ACOMPANHANTE is rejected, so type "COMPARECIMENTO" against text
            // "COMPARECIMENTO DO ACOMPANHANTE" returns false.
            return texto.Contains("COMPARECIMENTO") && !texto.Contains("ACOMPANHANTE");
        }

        // 2. ACOMPANHANTE
        if (tipo.Contains("ACOMPANHANTE"))
        {
            return texto.Contains("ACOMPANHANTE");
        }

        // 3. ATESTADO (entra tudo que não foi classificado acima)
        return tipo.Contains("ATESTADO") &&
        (texto.Contains("ATESTADO") || texto.Contains("REPOUSO") || texto.Contains("CUIDADOS"));
    }
}
