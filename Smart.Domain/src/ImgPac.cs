/*
 * Stores a decimal of Img.ImgCod's type alongside three int numbers and two strings.
 */
namespace Smart.Domain.Entities;

public class ImgPac
{
    public int ImgPacPacReg { get; set; }

    /// <summary>
    /// This is an int, wider than Hsp.HspNum's short, so assigning it back needs a cast.
    /// </summary>
    public int ImgPacHspNum { get; set; }

    public int ImgPacCthNum { get; set; }

    public decimal ImgPacImgCod { get; set; }

    public string ImgPacIndRecep { get; set; }

    public string UsiLogin { get; set; }
}
