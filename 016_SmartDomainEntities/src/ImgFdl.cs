namespace Smart.Domain.Entities;

public class ImgFdl
{
    public int? ImgFdlImgCod { get; set; }
}
