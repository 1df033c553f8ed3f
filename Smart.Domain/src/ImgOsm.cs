/*
 * Record pairing a short and an int with a decimal of Img.ImgCod's type.
 */
namespace Smart.Domain.Entities
{
    public class ImgOsm
    {
        public short ImgOsmOsmSerie { get; set; }

        public int ImgOsmOsmNum { get; set; }

        public decimal ImgOsmImgCod { get; set; }
    }

}
