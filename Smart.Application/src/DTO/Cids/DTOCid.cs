using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Cids
{
    /// <summary>
    /// Keyed by code and type together, so one code can exist under several types.
    /// </summary>
    public class DTOCid
    {
        /// <summary>
        /// Codigo [PK]
        /// </summary>
        public string CidCod { get; set; }

        /// <summary>
        /// Codigo do Tipo da CID [PK]
        /// </summary>
        public string CidTip { get; set; }

        /// <summary>
        /// Nome [NOTNULL]
        /// </summary>
        public string CidNome { get; set; }
    }
}
