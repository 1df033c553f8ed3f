/*
 * Three-value record whose ImgCapImgCod is a decimal, matching Img.ImgCod.
 */
namespace Smart.Domain.Entities;

public class ImgCap
{
    public int ImgCapPacReg { get; set; }

    public int ImgCapCapNum { get; set; }

    public decimal ImgCapImgCod { get; set; }
}
