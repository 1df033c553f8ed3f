/*
 * Holds one qualifier row with its QlfDsc and QlfAtr ints, an optional QlfSeq, labels and text.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.ControleSinaisVitais
{
    public class DTOControleSinaisVitaisQualificador
    {
        public int QlfDsc { get; set; }
        public int QlfAtr { get; set; }
        public short? QlfSeq { get; set; }
        public string QlfRot { get; set; }
        public string QlfSaudedCod { get; set; }
        public string AtrRot { get; set; }
        /// <summary>
        /// AtrComb also appears on DtoAtrDicDscControleSinaisVitais, next to the same AtrRot label.
        /// </summary>
        public string AtrComb { get; set; }
        public string AtrQlfOrdem { get; set; }
        public string AtrQlfSeparador { get; set; }
        public string QlfTxt { get; set; }
    }
}
