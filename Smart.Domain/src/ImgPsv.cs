/*
 * Record holding an int, a decimal of Img.ImgCod's type and an optional string.
 */
namespace Smart.Domain.Entities;

public class ImgPsv
{
    public int ImgPsvPsvCod { get; set; }

    public decimal ImgPsvImgCod { get; set; }

    public string? ImgPsvStrCod { get; set; }
}
