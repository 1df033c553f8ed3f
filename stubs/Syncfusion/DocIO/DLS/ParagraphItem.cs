// Stands in for Syncfusion.DocIO.DLS paragraph items (Syncfusion document libraries): text ranges, fields and their marks, pictures and breaks.
namespace Syncfusion.DocIO.DLS
{
    public abstract class ParagraphItem : Entity
    {
    }

    public interface IWTextRange
    {
        string Text { get; set; }
        WCharacterFormat CharacterFormat { get; }
    }

    public class WTextRange : ParagraphItem, IWTextRange
    {
        public string Text { get; set; } = "";

        public WCharacterFormat CharacterFormat { get; internal set; } = new();

        public override Entity Clone()
        {
            WTextRange copia = (WTextRange)MemberwiseClone();
            copia.CharacterFormat = CharacterFormat.Copiar();
            copia.Owner = null;
            return copia;
        }
    }

    public enum FieldType
    {
        FieldUnknown,
        FieldPage,
        FieldNumPages,
        FieldFormTextInput
    }

    /// <summary>
    /// Início de um campo. O resultado exibido vem nos itens seguintes, entre a marca de
    /// separação e a de fim; o código fica no próprio campo.
    /// </summary>
    public class WField : WTextRange
    {
        public FieldType FieldType { get; set; }

        public string FieldCode { get; set; } = "";
    }

    public class WFormField : WField
    {
        public string Name { get; set; }
    }

    public class WTextFormField : WFormField
    {
    }

    public enum FieldMarkType
    {
        FieldSeparator,
        FieldEnd
    }

    public class WFieldMark : ParagraphItem
    {
        public WFieldMark(FieldMarkType type) { Type = type; }

        public FieldMarkType Type { get; }

        public override Entity Clone() => new WFieldMark(Type);
    }

    public enum BreakType
    {
        PageBreak,
        LineBreak
    }

    public class Break : ParagraphItem
    {
        public Break(BreakType breakType) { BreakType = breakType; }

        public BreakType BreakType { get; }

        public override Entity Clone() => new Break(BreakType);
    }

    /// <summary>Imagem do parágrafo, com o tamanho exibido em pontos.</summary>
    public class WPicture : ParagraphItem
    {
        public byte[] ImageBytes { get; private set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public bool LockAspectRatio { get; set; } = true;

        /// <summary>Troca a imagem e assume o tamanho dela (pixels a 96 por polegada, ou a resolução que a imagem declara).</summary>
        public void LoadImage(Stream stream)
        {
            using MemoryStream memoria = new();
            stream.CopyTo(memoria);
            ImageBytes = memoria.ToArray();

            SixLabors.ImageSharp.IImageInfo info = null;
            try
            {
                info = SixLabors.ImageSharp.Image.Identify(ImageBytes);
            }
            catch (Exception)
            {
                // Formato que a biblioteca de imagens não lê (um metafile): o tamanho fica como estava.
            }
            if (info != null)
            {
                double dpiX = info.Metadata.HorizontalResolution > 1 && info.Metadata.ResolutionUnits == SixLabors.ImageSharp.Metadata.PixelResolutionUnit.PixelsPerInch ? info.Metadata.HorizontalResolution : 96;
                double dpiY = info.Metadata.VerticalResolution > 1 && info.Metadata.ResolutionUnits == SixLabors.ImageSharp.Metadata.PixelResolutionUnit.PixelsPerInch ? info.Metadata.VerticalResolution : 96;
                Width = (float)(info.Width * 72 / dpiX);
                Height = (float)(info.Height * 72 / dpiY);
            }
        }

        internal void DefinirImagem(byte[] bytes, float largura, float altura)
        {
            ImageBytes = bytes;
            Width = largura;
            Height = altura;
        }

        public override Entity Clone()
        {
            WPicture copia = (WPicture)MemberwiseClone();
            copia.Owner = null;
            return copia;
        }
    }
}
