namespace Smart.Domain.Domains.RegistroClinico;

/// <summary>
/// Marcador gravado em RCL_LAUDO_RTF no lugar do RTF quando o laudo foi importado de um PDF.
/// </summary>
public static class MarcadorLaudoRtf
{
    public const string PdfImportado = "[LAUDO_PDF_IMPORTADO]";

    public static bool EhPdfImportado(string? laudoRtf)
        => laudoRtf != null && laudoRtf.TrimStart().StartsWith(PdfImportado, StringComparison.Ordinal);
}
