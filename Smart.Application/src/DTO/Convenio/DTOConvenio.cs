using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Convenio
{
    /// <summary>
    /// Insurer row; several fields are marked NOTNULL, so filling a new instance must set them
    /// before it is persisted.
    /// </summary>
    public class DTOConvenio
    {
        /// <summary>
        /// Codigo do Convenio [PK]
        /// </summary>
        public string CnvCod { get; set; }

        /// <summary>
        /// Nome
        /// </summary>
        public string CnvNome { get; set; }

        /// <summary>
        /// Razao Social
        /// </summary>
        public string CnvRsoc { get; set; }

        /// <summary>
        /// Telefone
        /// </summary>
        public string CnvFone { get; set; }

        /// <summary>
        /// Instituicao [NOTNULL]
        /// </summary>
        public string CnvInst { get; set; }

        /// <summary>
        /// Tabela [NOTNULL]
        /// </summary>
        public string CnvTab { get; set; }

        /// <summary>
        /// Tabela Material [NOTNULL]
        /// </summary>
        public string CnvTabm { get; set; }

        /// <summary>
        /// Base de calculo [NOTNULL]
        /// </summary>
        public string CnvBase { get; set; }

        /// <summary>
        /// Caixa Fatura [NOTNULL]
        /// </summary>
        public string CnvCaixaFatura { get; set; }
    }
    /// <summary>
    /// Sealed, and holds only the insurer and plan codes with an admission reference.
    /// </summary>
    public sealed class DTOConvenioEfetivoPaciente
    {
        public string CnvCod { get; set; }
        public string PlnCod { get; set; }
        public string HspTratInt { get; set; }
        /// <summary>
        /// Nullable, so a patient without an admission number can still carry an insurer.
        /// </summary>
        public short? HspNum { get; set; }
    }
}
