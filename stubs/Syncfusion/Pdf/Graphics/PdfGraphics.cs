// Stands in for Syncfusion.Pdf.Graphics (Syncfusion PDF library): the fonts, brushes and text drawing of a signature's appearance.
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily
    {
        Helvetica,
        Courier,
        TimesRoman
    }

    public abstract class PdfFont
    {
        protected PdfFont(float size) { Size = size; }

        public float Size { get; }

        /// <summary>Nome da fonte padrão do PDF (BaseFont).</summary>
        internal abstract string NomeBase { get; }
    }

    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily fontFamily, float size) : base(size)
        {
            FontFamily = fontFamily;
        }

        public PdfFontFamily FontFamily { get; }

        internal override string NomeBase => FontFamily switch
        {
            PdfFontFamily.Courier => "Courier",
            PdfFontFamily.TimesRoman => "Times-Roman",
            _ => "Helvetica"
        };
    }

    public class PdfBrush
    {
        internal PdfBrush(float r, float g, float b) { R = r; G = g; B = b; }

        internal float R { get; }
        internal float G { get; }
        internal float B { get; }
    }

    public static class PdfBrushes
    {
        public static PdfBrush Black { get; } = new(0, 0, 0);
    }

    /// <summary>Textos desenhados, com a origem no canto superior esquerdo da área.</summary>
    public class PdfGraphics
    {
        internal List<(string Texto, PdfFont Fonte, PdfBrush Pincel, PointF Ponto)> Textos { get; } = new();

        public void DrawString(string s, PdfFont font, PdfBrush brush, PointF point)
        {
            Textos.Add((s ?? "", font, brush, point));
        }
    }

    public class PdfTemplate
    {
        public PdfGraphics Graphics { get; } = new();
    }
}
