/*
 * Transfer shapes for stored files, folders and document types; file content travels as a Base64
 * string in ImgBase64.
 */
using System;
using System.Collections.Generic;

namespace Smart.Business.DTO.Arquivos
{
    public class DTOArquivos
    {
        public decimal ImgCod { get; set; }
        public string ImgNome { get; set; }
        public string ImgTipoDoc { get; set; }
        public string ImgExtensao { get; set; }
        public DateTime? ImgDthrReg { get; set; }
        public string ImgStatusDoc { get; set; }
        public string ImgStatusDocCod { get; set; }
        public string ImgBase64 { get; set; }
        public string ImgTipoDocNome { get; set; }
        public string ImgObs { get; set; }
        public int? ImgCaxId { get; set; }

    }

    /// <summary>
    /// Folder node linked to a parent folder through FdlIdPai, with its nested folders kept in
    /// Children.
    /// </summary>
    public  class DTOPasta
    {
        public int? FdlId { get; set; }
        public string FdlNome { get; set; }
        public int? FdlIdPai { get; set; }
        public string FdlTipo { get; set; }
        public string FdlDelLogica { get; set; }
        public int? FdlPacReg { get; set; }
        
        /// <summary>
        /// Initialized empty, so callers building the tree can add child folders directly without a
        /// null check.
        /// </summary>
        public List<DTOPasta> Children { get; set; } = new List<DTOPasta>();
    }

    public class DTOTipodoc
    {
        public string TdpCod { get; set; }
        public string TdpDescr { get; set; }
        public string TdpDelLogica { get; set; }

        public string TdpTrmLgpd { get; set; }

        public string TdpCodTiss { get; set; }
    }
}
