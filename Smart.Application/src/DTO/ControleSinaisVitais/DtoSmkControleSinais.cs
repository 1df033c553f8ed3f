/*
 * Holds one Smk entry by type, code, label and order, and entries with no order carry null in
 * SmkOrdem.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.ControleSinaisVitais
{
    public class DtoSmkControleSinais
    {
        /// <summary>
        /// Atribuido a SMK_TIPO_MED 
        /// </summary>
        public string SmkTipo { get; set; }

        public string SmkCod { get; set; }
        public string SmkRot { get; set; }
        public short? SmkOrdem { get; set; }
    }
}
