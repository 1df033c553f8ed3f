namespace Smart.Business.UTIL;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

public static class Imagens
{
    /// <summary>
    /// Converte uma imagem bitmap para um Metafile.
    /// </summary>
    /// <param name="bmp">Imagem bitmap a ser convertida.</param>
    /// <returns>Array de bytes que representa o Metafile.</returns>
    public static byte[] ConverterBitmapParaWMF(Bitmap bmp)
    {
        using var metafileStream = new MemoryStream();
        // Graphics.FromImage throws for indexed pixel formats, so the bitmap is first copied to
        // 32bpp ARGB.
        var bmpNaoIndexado = ConverterParaFormatoNaoIndexado(bmp);
        using (var g = Graphics.FromImage(bmpNaoIndexado))
        {
            var hdc = g.GetHdc();
            // The hdc only supplies reference-device settings. It must be released before g is
            // used or disposed again.
            using (var metafile = new Metafile(metafileStream, hdc, EmfType.EmfOnly))
            {
                g.ReleaseHdc(hdc);
                using (var mg = Graphics.FromImage(metafile))
                {
                    // Desenhar a imagem original no Metafile
                    mg.DrawImage(bmpNaoIndexado, 0, 0, bmpNaoIndexado.Width, bmpNaoIndexado.Height);
                }
            }
        }

        // mg and the metafile are disposed above, which finishes writing the EMF records before
        // the stream is read.
        return metafileStream.ToArray();
    }

    /// <summary>
    /// Converte uma imagem em bytes para uma string hexadecimal.
    /// </summary>
    /// <param name="imgBytes">Array de bytes da imagem.</param>
    /// <returns>String hexadecimal da imagem.</returns>
    public static string ConverterImagemParaHex(byte[] imgBytes)
    {
        // Two uppercase hex digits per byte with no separators: { 0x0A, 0xFF } gives "0AFF".
        return BitConverter.ToString(imgBytes).Replace("-", "");
    }

    /// <summary>
    /// Converte uma imagem bitmap para o formato não indexado.
    /// </summary>
    /// <param name="img">Imagem original.</param>
    /// <returns>Imagem bitmap no formato não indexado.</returns>
    public static Bitmap ConverterParaFormatoNaoIndexado(Bitmap img)
    {
        // Criar um novo Bitmap com o formato Format32bppArgb (não indexado)
        var bmpNaoIndexado = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);

        // Desenhar a imagem original no novo Bitmap
        using (var g = Graphics.FromImage(bmpNaoIndexado))
        {
            g.DrawImage(img, 0, 0, img.Width, img.Height);
        }

        return bmpNaoIndexado;
    }
}
