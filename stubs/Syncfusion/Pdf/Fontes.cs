// Stands in for the fonts of the Syncfusion PDF libraries: PdfSharpCore draws with the DejaVu fonts of the machine (Debian package fonts-dejavu-core).
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;

namespace Syncfusion.Pdf
{
    internal static class Fontes
    {
        private static readonly object Trava = new();
        private static readonly Dictionary<string, XFont> Cache = new();
        private static XGraphics _medida;

        static Fontes()
        {
            if (GlobalFontSettings.FontResolver is not ResolvedorDejaVu)
            {
                GlobalFontSettings.FontResolver = new ResolvedorDejaVu();
            }
        }

        public static XFont Obter(string familia, double tamanho, bool negrito, bool italico)
        {
            XFontStyle estilo = (negrito ? XFontStyle.Bold : XFontStyle.Regular) | (italico ? XFontStyle.Italic : XFontStyle.Regular);
            string chave = $"{familia}|{tamanho}|{estilo}";
            lock (Trava)
            {
                if (!Cache.TryGetValue(chave, out XFont fonte))
                {
                    fonte = new XFont(string.IsNullOrWhiteSpace(familia) ? "Times New Roman" : familia, tamanho <= 0 ? 1 : tamanho, estilo, new XPdfFontOptions(PdfFontEncoding.Unicode));
                    Cache[chave] = fonte;
                }
                return fonte;
            }
        }

        public static double Largura(string texto, XFont fonte)
        {
            lock (Trava)
            {
                _medida ??= XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);
                return _medida.MeasureString(texto, fonte).Width;
            }
        }
    }

    /// <summary>Toda família vira DejaVu Serif, Sans ou Sans Mono, no estilo pedido.</summary>
    internal sealed class ResolvedorDejaVu : IFontResolver
    {
        private static readonly string[] Pastas = { "/usr/share/fonts/truetype/dejavu", "/usr/share/fonts/dejavu", "/usr/share/fonts" };

        public string DefaultFontName => "DejaVu Sans";

        /// <summary>
        /// Every family resolves to a DejaVu face read from the machine, so text is drawn and
        /// measured with DejaVu shapes and widths. Syncfusion's standard fonts use the built-in
        /// Helvetica, Times and Courier metrics.
        /// </summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string nome = (familyName ?? "").ToLowerInvariant();
            string baseArquivo;
            string italico;
            if (nome.Contains("mono") || nome.Contains("courier") || nome.Contains("consol"))
            {
                baseArquivo = "DejaVuSansMono";
                italico = "Oblique";
            }
            else if (!nome.Contains("sans") && (nome.Contains("times") || nome.Contains("serif") || nome.Contains("roman") || nome.Contains("georgia") || nome.Contains("garamond") || nome.Contains("cambria") || nome.Contains("book")))
            {
                baseArquivo = "DejaVuSerif";
                italico = "Italic";
            }
            else
            {
                baseArquivo = "DejaVuSans";
                italico = "Oblique";
            }

            string sufixo = isBold && isItalic ? "-Bold" + italico : isBold ? "-Bold" : isItalic ? "-" + italico : "";
            return new FontResolverInfo(baseArquivo + sufixo);
        }

        public byte[] GetFont(string faceName)
        {
            foreach (string pasta in Pastas)
            {
                if (!Directory.Exists(pasta))
                {
                    continue;
                }
                string arquivo = Directory.EnumerateFiles(pasta, faceName + ".ttf", SearchOption.AllDirectories).FirstOrDefault();
                if (arquivo != null)
                {
                    return File.ReadAllBytes(arquivo);
                }
            }
            throw new FileNotFoundException($"Fonte {faceName}.ttf não encontrada: instale o pacote fonts-dejavu-core.");
        }
    }
}
