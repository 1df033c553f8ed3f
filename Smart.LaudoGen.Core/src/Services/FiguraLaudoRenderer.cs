/*
 * Draws legend markers over a base image and returns the result as PNG bytes. Renderizar decodes
 * the base image and copies it onto a white BGRA canvas. Desserializar then parses the layer text
 * into markers, and each marker whose legend number is found in legendas is drawn by Desenhar,
 * which picks a shape from the legend's normalized type, size and color. Bitmap-type legends skip
 * the canvas and write pixels straight into the destination bitmap, using image bytes looked up by
 * the legend's image code.
 */
using System;
using System.Collections.Generic;
using Smart.Domain.Entities;
using SkiaSharp;

namespace Smart.LaudoGen.Core.Services;

public static class FiguraLaudoRenderer
{
    /// <summary>
    /// Fallback size in pixels when a legend has no LgaTamanho; PC and PV ignore it and use 5.
    /// </summary>
    private const int TamanhoPadrao = 15;

    /// <summary>
    /// Maps numeric type codes, kept as strings, to the names matched in Desenhar; values not
    /// listed pass through NormalizarTipo unchanged, which is how QL reaches its case.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> TipoPorCodigo = new Dictionary<string, string>
    {
        ["1"] = "PC",
        ["2"] = "PV",
        ["3"] = "QC",
        ["4"] = "QV",
        ["5"] = "X",
        ["6"] = "B",
        ["7"] = "CC",
        ["8"] = "CV",
        ["9"] = "SP",
        ["10"] = "RX",
        ["11"] = "BB",
        ["12"] = "C1",
        ["13"] = "BM"
    };

    /// <summary>
    /// Returns null for an empty or undecodable base image, otherwise PNG bytes with the same width
    /// and height. Layer entries whose legend number is missing from legendas are skipped silently.
    /// </summary>
    public static byte[] Renderizar(
        byte[] imagemBase,
        string camada,
        IReadOnlyDictionary<int, Lga> legendas,
        IReadOnlyDictionary<decimal, byte[]> bitmaps)
    {
        if (imagemBase == null || imagemBase.Length == 0) return null;

        using var origem = SKBitmap.Decode(imagemBase);
        if (origem == null || origem.Width <= 0 || origem.Height <= 0) return null;

        using var destino = new SKBitmap(origem.Width, origem.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
        using (var canvas = new SKCanvas(destino))
        {
            // Clearing to white first makes transparent areas of the base image come out white.
            canvas.Clear(SKColors.White);
            canvas.DrawBitmap(origem, 0, 0);

            foreach (var marcador in Desserializar(camada))
            {
                if (!legendas.TryGetValue(marcador.LgaNum, out var lga)) continue;
                Desenhar(canvas, destino, marcador, lga, bitmaps);
            }
            // Flushes pending drawing so the bitmap read by SKImage.FromBitmap holds every marker.
            canvas.Flush();
            using var imagem = SKImage.FromBitmap(destino);
            using var png = imagem.Encode(SKEncodedImageFormat.Png, 100);
            return png?.ToArray();
        }
    }

    /// <summary>
    /// Draws one marker centered on (X, Y) in the legend's color; types with no case draw nothing.
    /// metade is half of tamanho, so LgaTamanho 15 spans X-7.5 to X+7.5.
    /// </summary>
    private static void Desenhar(SKCanvas canvas, SKBitmap destino, Marcador marcador, Lga lga, IReadOnlyDictionary<decimal, byte[]> bitmaps)
    {
        var tipo = NormalizarTipo(lga.LgaTipo);
        // A missing size uses 15, fractional sizes are truncated, and anything below 1 becomes 1.
        var tamanho = tipo is "PC" or "PV" ? 5 : Math.Max(1, (int)(lga.LgaTamanho ?? TamanhoPadrao));
        var metade = tamanho / 2f;
        var cor = CorColorRef(lga.LgaCor);
        // Antialiasing is off so markers keep hard pixel edges; square caps extend each line end
        // by half the stroke width.
        using var paint = new SKPaint { Color = cor, IsAntialias = false, StrokeWidth = 2, StrokeCap = SKStrokeCap.Square };

        switch (tipo)
        {
            case "PC":
                paint.Style = SKPaintStyle.Fill;
                // The top-left sits two pixels up and left, so (X, Y) is the center pixel of the 5
                // by 5 square.
                canvas.DrawRect(marcador.X - 2, marcador.Y - 2, 5, 5, paint);
                break;
            case "PV":
                paint.Style = SKPaintStyle.Stroke;
                canvas.DrawRect(marcador.X - 2, marcador.Y - 2, 4, 4, paint);
                break;
            case "QC":
                paint.Style = SKPaintStyle.Fill;
                canvas.DrawRect(marcador.X - metade, marcador.Y - metade, tamanho, tamanho, paint);
                break;
            case "QV":
                paint.Style = SKPaintStyle.Stroke;
                canvas.DrawRect(marcador.X - metade, marcador.Y - metade, tamanho, tamanho, paint);
                break;
            case "CC":
                paint.Style = SKPaintStyle.Fill;
                canvas.DrawCircle(marcador.X, marcador.Y, metade, paint);
                break;
            case "CV":
                paint.Style = SKPaintStyle.Stroke;
                canvas.DrawCircle(marcador.X, marcador.Y, metade, paint);
                break;
            case "X":
                paint.StrokeWidth = 3;
                canvas.DrawLine(marcador.X - metade, marcador.Y - metade, marcador.X + metade, marcador.Y + metade, paint);
                canvas.DrawLine(marcador.X + metade, marcador.Y - metade, marcador.X - metade, marcador.Y + metade, paint);
                break;
            case "C1":
                paint.StrokeWidth = 3;
                canvas.DrawLine(marcador.X, marcador.Y - metade, marcador.X, marcador.Y + metade, paint);
                canvas.DrawLine(marcador.X - metade, marcador.Y, marcador.X + metade, marcador.Y, paint);
                break;
            case "B":
                paint.StrokeWidth = 3;
                canvas.DrawLine(marcador.X - metade, marcador.Y - metade, marcador.X + metade, marcador.Y + metade, paint);
                break;
            case "BB":
                paint.StrokeWidth = 3;
                canvas.DrawLine(marcador.X + metade, marcador.Y - metade, marcador.X - metade, marcador.Y + metade, paint);
                break;
            case "SP":
                paint.Style = SKPaintStyle.Fill;
                // Puts a dot on every second pixel from the truncated top-left corner; size 15 at
                // (100,100) gives x and y from 92 to 106.
                for (var x = (int)(marcador.X - metade); x <= marcador.X + metade; x += 2)
                    for (var y = (int)(marcador.Y - metade); y <= marcador.Y + metade; y += 2)
                        canvas.DrawPoint(x, y, paint);
                break;
            case "RX":
                DesenharRx(canvas, marcador.X, marcador.Y, tamanho, paint);
                break;
            case "QL":
                // Three-token markers have no second corner and draw nothing; Min and Abs let the
                // corners come in either order.
                if (marcador.X2 == null || marcador.Y2 == null) break;
                paint.Style = SKPaintStyle.Stroke;
                canvas.DrawRect(
                    Math.Min(marcador.X, marcador.X2.Value),
                    Math.Min(marcador.Y, marcador.Y2.Value),
                    Math.Abs(marcador.X2.Value - marcador.X),
                    Math.Abs(marcador.Y2.Value - marcador.Y),
                    paint);
                break;
            case "BM":
                // Nothing is drawn when the legend has no image code or bitmaps has no entry for
                // it.
                if (lga.LgaImgCod != null && bitmaps.TryGetValue(lga.LgaImgCod.Value, out var bytes))
                {
                    DesenharBitmapSemFundoBranco(destino, bytes, marcador.X, marcador.Y);
                }
                break;
        }
    }

    /// <summary>
    /// Builds one stroked path: a closed box metade wide and quarto tall ending at the point, two
    /// legs down from its bottom-left corner, and a small cross centered quarto plus two pixels
    /// right and quarto below. It overwrites the paint's style and width, and Desenhar disposes
    /// that paint after this one marker.
    /// </summary>
    private static void DesenharRx(SKCanvas canvas, float x, float y, int tamanho, SKPaint paint)
    {
        var metade = tamanho / 2f;
        var quarto = tamanho / 4f;
        paint.Style = SKPaintStyle.Stroke;
        paint.StrokeWidth = 2;

        using var caminho = new SKPath();
        caminho.MoveTo(x - metade, y - quarto);
        caminho.LineTo(x, y - quarto);
        caminho.LineTo(x, y);
        caminho.LineTo(x - metade, y);
        caminho.Close();

        caminho.MoveTo(x - metade, y);
        caminho.LineTo(x - metade, y + metade);
        caminho.MoveTo(x - metade, y);
        caminho.LineTo(x, y + metade);

        var xx = x + quarto + 2;
        var yy = y + quarto;
        caminho.MoveTo(xx - quarto, yy - quarto);
        caminho.LineTo(xx + quarto, yy + quarto);
        caminho.MoveTo(xx + quarto, yy - quarto);
        caminho.LineTo(xx - quarto, yy + quarto);

        canvas.DrawPath(caminho, paint);
    }

    /// <summary>
    /// Centers the decoded image on the point, so a 20 by 10 image at (100,50) covers x 90 to 109
    /// and y 45 to 54. Pure white pixels are skipped, and pixels outside the destination are
    /// clipped. The rest are written as they are, with no blending. Undecodable bytes draw nothing.
    /// </summary>
    private static void DesenharBitmapSemFundoBranco(SKBitmap destino, byte[] bytes, int centroX, int centroY)
    {
        using var bitmap = SKBitmap.Decode(bytes);
        if (bitmap == null) return;

        var x0 = centroX - bitmap.Width / 2;
        var y0 = centroY - bitmap.Height / 2;

        for (var y = 0; y < bitmap.Height; y++)
        {
            for (var x = 0; x < bitmap.Width; x++)
            {
                var pixel = bitmap.GetPixel(x, y);
                if (pixel.Red == 255 && pixel.Green == 255 && pixel.Blue == 255) continue;
                var dx = x0 + x;
                var dy = y0 + y;
                if (dx < 0 || dy < 0 || dx >= destino.Width || dy >= destino.Height) continue;
                destino.SetPixel(dx, dy, pixel);
            }
        }
    }

    /// <summary>
    /// Trims and upper-cases the type, then maps numeric codes through TipoPorCodigo; a null type
    /// matches no shape.
    /// </summary>
    private static string NormalizarTipo(string tipo)
    {
        var valor = (tipo ?? "").Trim().ToUpperInvariant();
        return TipoPorCodigo.TryGetValue(valor, out var nome) ? nome : valor;
    }

    /// <summary>
    /// Uses the integer part with red in the lowest byte, green next and blue in the third; higher
    /// bits are dropped and alpha is opaque. 255 gives red, 65280 green.
    /// </summary>
    private static SKColor CorColorRef(decimal valor)
    {
        var cor = (uint)valor;
        var r = (byte)(cor & 0xFF);
        var g = (byte)((cor >> 8) & 0xFF);
        var b = (byte)((cor >> 16) & 0xFF);
        return new SKColor(r, g, b);
    }

    /// <summary>
    /// Entries are separated by semicolons, each either legend,x,y or legend,x,y,x2,y2. A leading
    /// block opened by @( and closed by @), or by ?( and ?), is removed first. Blank text or a lone
    /// @ yields nothing.
    /// </summary>
    private static IEnumerable<Marcador> Desserializar(string camada)
    {
        if (string.IsNullOrWhiteSpace(camada) || camada.Trim() == "@") yield break;
        foreach (var bruto in camada.Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            var parte = bruto.Trim();
            if (parte.StartsWith("@(", StringComparison.Ordinal))
            {
                var fim = parte.IndexOf("@)", StringComparison.Ordinal);
                // Without the closing marker the prefix stays, so the first token never parses and
                // the entry is skipped.
                if (fim >= 0) parte = parte[(fim + 2)..];
            }
            else if (parte.StartsWith("?(", StringComparison.Ordinal))
            {
                var fim = parte.IndexOf("?)", StringComparison.Ordinal);
                if (fim >= 0) parte = parte[(fim + 2)..];
            }
            var tokens = parte.Split(',');
            // Entries with another token count, non-integer fields, or an x or y of zero are
            // skipped, so nothing is placed on row or column zero.
            if ((tokens.Length != 3 && tokens.Length != 5)
                || !int.TryParse(tokens[0].Trim(), out var lgaNum)
                || !int.TryParse(tokens[1].Trim(), out var x)
                || !int.TryParse(tokens[2].Trim(), out var y)
                || x == 0 || y == 0)
            {
                continue;
            }

            // A five-token entry whose last two fields are not integers is dropped, not kept as a
            // point.
            if (tokens.Length == 5
                && int.TryParse(tokens[3].Trim(), out var x2)
                && int.TryParse(tokens[4].Trim(), out var y2))
            {
                yield return new Marcador(lgaNum, x, y, x2, y2);
            }
            else if (tokens.Length == 3)
            {
                yield return new Marcador(lgaNum, x, y, null, null);
            }
        }
    }

    /// <summary>
    /// One parsed layer entry; X2 and Y2 are set only for five-token entries.
    /// </summary>
    private sealed record Marcador(int LgaNum, int X, int Y, int? X2, int? Y2);
}
