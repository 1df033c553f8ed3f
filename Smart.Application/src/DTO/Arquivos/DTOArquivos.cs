/*
 * Defines data carriers for stored files, folders and document types. DTOArquivos combines
 * Img-prefixed image fields with generic file fields such as path and original name. DTOPasta
 * builds a folder tree through FdlIdPai and Children.
 */
using Smart.Domain.Entities;

namespace Smart.Application.DTO.Arquivos

{
    public class DTOArquivos
    {
        /// <summary>
        /// ImgCod is a decimal while id is an int, so the two identifiers cannot be used in place
        /// of each other.
        /// </summary>
        public decimal ImgCod { get; set; }
        public string ImgNome { get; set; }
        public string ImgTipoDoc { get; set; }
        public string ImgExtensao { get; set; }
        public DateTime? ImgDthrReg { get; set; }
        public string ImgStatusDoc { get; set; }
        public string ImgStatusDocCod { get; set; }
        /// <summary>
        /// File content travels as Base64 text, which makes the payload about a third larger than
        /// the raw bytes.
        /// </summary>
        public string ImgBase64 { get; set; }
        public string ImgTipoDocNome { get; set; }
        public string ImgObs { get; set; }
        public int? ImgCaxId { get; set; }
        public string ImgIndPessoal { get; set; }
        public string ImgUsrLoginReg { get; set; }
        public string ImgRclImpressao { get; set; }
        public int id { get; set; }
        public string Nome { get; set; }
        public string Local { get; set; }
        public string Apelido { get; set; }
        public string Caminho { get; set; }
        public string nomeOriginal { get; set; }
        public string imgTipo { get; set; }
        public int? caxId { get; set; }
        public DateTime? DataModificacao { get; set; }
        public string UsuarioModificacao { get; set; }
        public string? ImgDelLogica { get; set; }
        public int? Prioridade { get; set; }
    }

    public class DTOPasta
    {
        public int? FdlId { get; set; }
        public string FdlNome { get; set; }
        public int? FdlIdPai { get; set; }
        public string FdlTipo { get; set; }
        public string FdlDelLogica { get; set; }
        public int? FdlPacReg { get; set; }
        /// <summary>
        /// Starts as an empty list, so a leaf folder can be iterated without a null check.
        /// </summary>
        public List<DTOPasta> Children { get; set; } = [];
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
