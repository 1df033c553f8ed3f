/*
 * Pairs a decimal image code with a nullable FdlId and a DelLogica string.
 */
namespace Smart.Domain.Entities;

public class ImgFdl
{
    public decimal ImgFdlImgCod { get; set; }
    public int? ImgFdlFdlId { get; set; }
    public string ImgFdlDelLogica { get; set; }
}
