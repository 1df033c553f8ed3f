// Stands in for ZXing.Net's SkiaSharp binding (ZXing.SkiaSharp.Rendering.SKBitmapRenderer),
// which is not served: draws the barcode's BitMatrix onto a SkiaSharp bitmap.
using SkiaSharp;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.SkiaSharp.Rendering
{
    public class SKBitmapRenderer : IBarcodeRenderer<SKBitmap>
    {
        public SKColor Foreground { get; set; } = SKColors.Black;
        public SKColor Background { get; set; } = SKColors.White;

        public SKBitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public SKBitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            // One pixel per matrix cell: the writer already scales the matrix to the requested size.
            var bitmap = new SKBitmap(matrix.Width, matrix.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    bitmap.SetPixel(x, y, matrix[x, y] ? Foreground : Background);
                }
            }
            return bitmap;
        }
    }
}
