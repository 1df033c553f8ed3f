/*
 * Turns raw image bytes into RTF picture groups sized for report pages, and also crops blank
 * borders, re-encodes images as PNG and builds metafiles. The picture builders decode with
 * SkiaSharp, re-encode as PNG and size the picture at 15 twips per pixel. They then shrink it
 * through LimitarDimensoesTwips so it fits the page or logo limits while keeping its proportions.
 * The signature builder also wraps the PNG in a metafile, made with GDI+ on Windows or an external
 * convert process elsewhere, and falls back to MontarPictRtf on any failure. MontarPictRtf in turn
 * falls back to embedding the original bytes, with a picture keyword taken from the extension or
 * the leading bytes.
 */
using System;
using System.Diagnostics;
using System.IO;
using SkiaSharp;

namespace Smart.Util;

public static class Imagens
{
    /// <summary>
    /// Largura útil de uma página A4 no layout de laudo (11900 twips ≈ 210 mm).
    /// Imagens maiores são redimensionadas proporcionalmente para caber no documento.
    /// </summary>
    public const int LaudoMaxLarguraTwips = 11900;

    /// <summary>
    /// Altura útil segura no bloco de assinatura (~260 mm), para não espremer logo + assinatura + nome na mesma página.
    /// </summary>
    public const int LaudoMaxAlturaTwips = 15000;

    /// <summary>
    /// Logotipo na área de assinatura: menor que o limite de página inteira,
    /// para caber sem invadir o bloco de assinatura / rodapé da página.
    /// </summary>
    public const int LogoMaxAlturaTwips = 2268; // ~40 mm

    /// <summary>
    /// Gives uppercase hex with no separators, two characters per byte, which is the form an RTF
    /// picture body carries. For example, bytes 0x0A and 0xFF become "0AFF". BitConverter.ToString
    /// throws on a null array.
    /// </summary>
    public static string ConverterImagemParaHex(byte[] imgBytes)
    {
        return BitConverter.ToString(imgBytes).Replace("-", "");
    }

    public static string MontarPictRtfAssinatura(byte[] imgBytes, string? extensao = null)
    {
        // Null or empty input returns null rather than an empty group, so callers must handle
        // null.
        if (imgBytes == null || imgBytes.Length == 0)
        {
            return null;
        }

        try
        {
            using var bitmap = SkiaSharp.SKBitmap.Decode(imgBytes);
            // Bytes that SkiaSharp cannot decode skip the metafile step and are embedded through
            // the raw fallback of MontarPictRtf.
            if (bitmap == null)
            {
                return MontarPictRtf(imgBytes, extensao, limitarTamanhoLaudo: true);
            }

            using var image = SkiaSharp.SKImage.FromBitmap(bitmap);
            using var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            byte[] pngBytes = data.ToArray();

            // 15 twips per pixel, then the page limits. Example: 1000x400 px is 15000x6000 twips,
            // and the ratio min(11900/15000, 15000/6000) = 0.793 gives 11900x4760.
            var larguraTwips = bitmap.Width > 0 ? bitmap.Width * 15 : 2000;
            var alturaTwips = bitmap.Height > 0 ? bitmap.Height * 15 : 1000;
            (larguraTwips, alturaTwips) = LimitarDimensoesTwipsLaudo(larguraTwips, alturaTwips);

            var wmfBytes = ConverterParaWMF(pngBytes);
            var wmfHex = ConverterImagemParaHex(wmfBytes);

            // The picw and pich values are derived from the goal sizes by fixed factors, not from
            // the bitmap pixels. They are rounded and floored at 1 so neither keyword receives
            // zero.
            var picWpx = Math.Max(1, (int)Math.Round(larguraTwips * 2032.0 / 1440.0));
            var picHpx = Math.Max(1, (int)Math.Round(alturaTwips * 1439.0 / 1020.0));

            // TipoPictMetafile is used so the keyword matches the metafile format ConverterParaWMF
            // produced on the current OS.
            return $"{{\\pict{TipoPictMetafile}\\picw{picWpx}\\pich{picHpx}\\picwgoal{larguraTwips}\\pichgoal{alturaTwips}\\picscalex100\\picscaley100\\blipupi120 {wmfHex}}}";
        }
        catch
        {
            // Any exception, including a failed conversion process, falls back to a PNG picture
            // with the same page limits.
            return MontarPictRtf(imgBytes, extensao, limitarTamanhoLaudo: true);
        }
    }

    /// <summary>
    /// Builds a PNG picture group at the image's natural size, or within page limits when
    /// limitarTamanhoLaudo is set. The empty catch lets decode or encode failures continue to the
    /// raw-bytes path below instead of throwing.
    /// </summary>
    public static string MontarPictRtf(byte[] imgBytes, string? extensao = null, bool limitarTamanhoLaudo = false)
    {
        if (imgBytes == null || imgBytes.Length == 0)
        {
            return null;
        }

        try
        {
            using var bitmap = SkiaSharp.SKBitmap.Decode(imgBytes);
            if (bitmap != null)
            {
                using var image = SkiaSharp.SKImage.FromBitmap(bitmap);

                using var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);

                byte[] pngBytes = data.ToArray();

                var larguraTwips = bitmap.Width > 0 ? bitmap.Width * 15 : 2000;
                var alturaTwips = bitmap.Height > 0 ? bitmap.Height * 15 : 1000;
                if (limitarTamanhoLaudo)
                {
                    (larguraTwips, alturaTwips) = LimitarDimensoesTwipsLaudo(larguraTwips, alturaTwips);
                }

                // picw and pich hold pixel sizes, while the goal values hold twips after any
                // limiting.
                return $"{{\\pict\\pngblip\\picw{bitmap.Width}\\pich{bitmap.Height}\\picwgoal{larguraTwips}\\pichgoal{alturaTwips} {ConverterImagemParaHex(pngBytes)}}}";
            }
        }
        catch
        {
        }

        // On the fallback path the original bytes are embedded unchanged at a fixed 2000x1000
        // twips. That size is already inside the page limits, so limiting does not alter it.
        var blipTipo = DetectarTipoBlip(imgBytes, extensao);
        var largura = 2000;
        var altura = 1000;
        if (limitarTamanhoLaudo)
        {
            (largura, altura) = LimitarDimensoesTwipsLaudo(largura, altura);
        }

        return $"{{\\pict{blipTipo}\\picwgoal{largura}\\pichgoal{altura} {ConverterImagemParaHex(imgBytes)}}}";
    }

    /// <summary>
    /// PICT PNG para o logotipo: tamanho mantém proporção original da imagem
    /// (evita sensação de "esticada" quando o emissor compara w/h distorcidos).
    /// </summary>
    public static string MontarPictRtfLogotipo(byte[] imgBytes)
    {
        if (imgBytes == null || imgBytes.Length == 0)
        {
            return null;
        }

        // Unlike the other builders, every failure here, including an undecodable image or a zero
        // dimension, returns null and there is no raw fallback.
        try
        {
            using var bitmap = SkiaSharp.SKBitmap.Decode(imgBytes);
            if (bitmap == null || bitmap.Width <= 0 || bitmap.Height <= 0)
            {
                return null;
            }

            using var image = SkiaSharp.SKImage.FromBitmap(bitmap);
            using var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            byte[] pngBytes = data.ToArray();

            // The height cap here is the logo limit. Example: 600x300 px is 9000x4500 twips, and
            // the ratio min(11900/9000, 2268/4500) = 0.504 gives 4536x2268.
            var (larguraTwips, alturaTwips) = LimitarDimensoesTwips(
                bitmap.Width * 15,
                bitmap.Height * 15,
                LaudoMaxLarguraTwips,
                LogoMaxAlturaTwips);

            return $"{{\\pict\\pngblip\\picw{bitmap.Width}\\pich{bitmap.Height}\\picwgoal{larguraTwips}\\pichgoal{alturaTwips} {ConverterImagemParaHex(pngBytes)}}}";
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Redimensiona proporcionalmente (nunca amplia além do original) para caber na área útil do laudo.
    /// </summary>
    public static (int larguraTwips, int alturaTwips) LimitarDimensoesTwipsLaudo(
        int larguraTwips,
        int alturaTwips)
    {
        return LimitarDimensoesTwips(
            larguraTwips,
            alturaTwips,
            LaudoMaxLarguraTwips,
            LaudoMaxAlturaTwips);
    }

    private static (int larguraTwips, int alturaTwips) LimitarDimensoesTwips(
        int larguraTwips,
        int alturaTwips,
        int larguraMaxima,
        int alturaMaxima)
    {
        // Non-positive sizes are returned untouched, which also avoids dividing by zero below.
        if (larguraTwips <= 0 || alturaTwips <= 0)
        {
            return (larguraTwips, alturaTwips);
        }

        // The ratio is capped at 1 so images are only ever shrunk, never enlarged. Both sides use
        // the same factor, so the aspect ratio holds apart from rounding by one twip.
        var ratio = Math.Min(
            1.0,
            Math.Min(
                (double)larguraMaxima / larguraTwips,
                (double)alturaMaxima / alturaTwips));

        return (
            (int)Math.Round(larguraTwips * ratio),
            (int)Math.Round(alturaTwips * ratio));
    }

    private static string DetectarTipoBlip(byte[] bytes, string? extensao)
    {
        // The extension takes precedence over the content: ".JPG " normalises to "jpg". A null or
        // unrecognised extension falls through to the byte checks.
        var ext = extensao?.Trim().TrimStart('.').ToLowerInvariant();
        switch (ext)
        {
            case "png":
                return "\\pngblip";
            case "jpg":
            case "jpeg":
                return "\\jpegblip";
            case "emf":
                return "\\emfblip";
            case "wmf":
                return "\\wmetafile8";
        }

        // The first bytes are compared with fixed signatures in order. Input shorter than four
        // bytes, or with no match, defaults to \pngblip.
        if (bytes.Length >= 4)
        {
            if (bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47)
            {
                return "\\pngblip";
            }
        }
        if (bytes.Length >= 4)
        {
            if (bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                return "\\jpegblip";
            }
        }
        if (bytes.Length >= 4)
        {
            if (bytes[0] == 0x01 && bytes[1] == 0x00 && bytes[2] == 0x00 && bytes[3] == 0x00)
            {
                return "\\emfblip";
            }
            if (bytes[0] == 0xD7 && bytes[1] == 0xCD)
            {
                return "\\wmetafile8";
            }
        }

        return "\\pngblip";
    }

    /// <summary>
    /// Returns the same instance when the bitmap is empty, fully blank or has no blank margin.
    /// Otherwise it returns a new bitmap that the caller owns, and the input is not disposed.
    /// </summary>
    public static SKBitmap? RecortarMargensBrancas(SKBitmap bitmap, byte limiarBranco = 250)
    {
        if (bitmap == null || bitmap.Width == 0 || bitmap.Height == 0)
        {
            return bitmap;
        }

        static bool PixelEmBranco(SKBitmap bitmap, byte limiarBranco, int x, int y)
        {
            SKColor pixel = bitmap.GetPixel(x, y);
            // A pixel counts as blank when it is almost fully transparent or when all three colour
            // channels reach the threshold.
            return pixel.Alpha <= 10
                || (pixel.Red >= limiarBranco && pixel.Green >= limiarBranco && pixel.Blue >= limiarBranco);
        }

        bool LinhaEmBranco(int y)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                if (!PixelEmBranco(bitmap, limiarBranco, x, y))
                {
                    return false;
                }
            }
            return true;
        }

        bool ColunaEmBranco(int x)
        {
            for (int y = 0; y < bitmap.Height; y++)
            {
                if (!PixelEmBranco(bitmap, limiarBranco, x, y))
                {
                    return false;
                }
            }
            return true;
        }

        int top = -1;
        for (int y = 0; y < bitmap.Height; y++)
        {
            if (!LinhaEmBranco(y))
            {
                top = y;
                break;
            }
        }
        // No non-blank row means the whole image is blank, so it is returned uncropped.
        if (top < 0)
        {
            return bitmap;
        }

        // Row top is known to be non-blank, so the upward search stops above it and bottom
        // defaults to top. Because some non-blank pixel exists, some column is non-blank too, so
        // left cannot remain -1.
        int bottom = top;
        for (int y = bitmap.Height - 1; y > top; y--)
        {
            if (!LinhaEmBranco(y))
            {
                bottom = y;
                break;
            }
        }

        int left = -1;
        for (int x = 0; x < bitmap.Width; x++)
        {
            if (!ColunaEmBranco(x))
            {
                left = x;
                break;
            }
        }

        int right = left;
        for (int x = bitmap.Width - 1; x > left; x--)
        {
            if (!ColunaEmBranco(x))
            {
                right = x;
                break;
            }
        }

        // Example: a 100x50 bitmap with content in rows 10 to 39 and columns 5 to 94 gives 90x30.
        // SKRectI takes right and bottom as exclusive, hence left + width.
        int width = right - left + 1;
        int height = bottom - top + 1;
        if (left == 0 && top == 0 && width == bitmap.Width && height == bitmap.Height)
        {
            return bitmap;
        }

        var src = new SKRectI(left, top, left + width, top + height);
        var dest = new SKRectI(0, 0, width, height);
        // The new bitmap is created as non-opaque, so transparent areas copied from the source
        // keep their alpha.
        var result = new SKBitmap(width, height, false);

        using (var canvas = new SKCanvas(result))
        {
            canvas.DrawBitmap(bitmap, src, dest);
        }

        return result;
    }

    /// <summary>
    /// On Windows, redraws the image onto a 32-bit ARGB bitmap with System.Drawing and saves it as
    /// PNG. On other systems, or on any failure, it returns the input array unchanged.
    /// </summary>
    public static byte[] NormalizarParaPng(byte[] imagemOriginal)
    {
        if (!OperatingSystem.IsWindows())
        {
            return imagemOriginal;
        }

        try
        {
            using var ms = new MemoryStream(imagemOriginal);
            using var originalImage = System.Drawing.Image.FromStream(ms);
            using var cleanBitmap = new System.Drawing.Bitmap(originalImage.Width, originalImage.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = System.Drawing.Graphics.FromImage(cleanBitmap))
            {
                g.DrawImage(originalImage, 0, 0, originalImage.Width, originalImage.Height);
            }
            using var pngStream = new MemoryStream();
            cleanBitmap.Save(pngStream, System.Drawing.Imaging.ImageFormat.Png);
            return pngStream.ToArray();
        }
        catch
        {
            return imagemOriginal;
        }
    }

    /// <summary>The RTF picture keyword for what ConverterParaWMF returns: EMF on Windows, WMF elsewhere.</summary>
    public static string TipoPictMetafile => OperatingSystem.IsWindows() ? "\\emfblip" : "\\wmetafile8";

    /// <summary>
    /// Chooses the converter by OS. The Windows path records an EMF, and TipoPictMetafile reports
    /// the matching RTF keyword.
    /// </summary>
    public static byte[] ConverterParaWMF(byte[] pngBytes)
    {
        if (!OperatingSystem.IsWindows())
        {
            return ConverterParaWMF_Linux(pngBytes);
        }

        return ConverterParaWMF_Windows(pngBytes);
    }

    /// <summary>
    /// Needs the ImageMagick convert command on the PATH and a writable /dev/shm. GUID file names
    /// keep concurrent calls from colliding, and the finally block removes both files whether the
    /// call succeeds or throws.
    /// </summary>
    private static byte[] ConverterParaWMF_Linux(byte[] pngBytes)
    {
        // no Linux usaremos /dev/shm para evitar disco e performance melhor
        var shmDir = "/dev/shm";
        var pngPath = Path.Combine(shmDir, Guid.NewGuid().ToString() + ".png");
        var wmfPath = Path.Combine(shmDir, Guid.NewGuid().ToString() + ".wmf");

        try
        {
            File.WriteAllBytes(pngPath, pngBytes);

            var psi = new ProcessStartInfo
            {
                FileName = "convert",
                Arguments = $"\"{pngPath}\" \"{wmfPath}\"",
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using var process = Process.Start(psi) ?? throw new InvalidOperationException("Falha ao iniciar ImageMagick.");
            // stderr is read to the end before waiting, so the child cannot block on a full error
            // pipe.
            var stderr = process.StandardError.ReadToEnd();
            process.WaitForExit(30000);

            // A non-zero exit throws with the captured stderr. The signature builder catches this
            // and falls back to PNG.
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException("ImageMagick falhou: " + stderr);
            }

            return File.ReadAllBytes(wmfPath);
        }
        finally
        {
            if (File.Exists(pngPath))
            {
                File.Delete(pngPath);
            }

            if (File.Exists(wmfPath))
            {
                File.Delete(wmfPath);
            }
        }
    }


    /// <summary>
    /// Copies the PNG into a 32-bit ARGB bitmap at 96 dpi, then records it into an EMF that uses
    /// that bitmap's device context as reference. The metafile is disposed when its block ends,
    /// before ToArray, so its records are in memWmf when the bytes are read.
    /// </summary>
    private static byte[] ConverterParaWMF_Windows(byte[] pngBytes)
    {
        using var memPng = new MemoryStream(pngBytes);
        using var bmp = new System.Drawing.Bitmap(memPng);
        using var clonedBitmap = new System.Drawing.Bitmap(bmp.Width, bmp.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        clonedBitmap.SetResolution(96f, 96f);
        using (var g = System.Drawing.Graphics.FromImage(clonedBitmap))
        {
            g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
        }
        using var memWmf = new MemoryStream();
        using (var gRef = System.Drawing.Graphics.FromImage(clonedBitmap))
        {
            var hdc = gRef.GetHdc();
            using var mf = new System.Drawing.Imaging.Metafile(memWmf, hdc, System.Drawing.Imaging.EmfType.EmfOnly);
            // The device context only serves as the reference for creating the metafile, so it is
            // released right away, before drawing into the metafile.
            gRef.ReleaseHdc(hdc);

            using (var g = System.Drawing.Graphics.FromImage(mf))
            {
                g.DrawImage(clonedBitmap, 0, 0, clonedBitmap.Width, clonedBitmap.Height);
            }
        }
        return memWmf.ToArray();
    }
}
