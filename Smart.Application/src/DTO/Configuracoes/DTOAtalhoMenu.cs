using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Configuracoes
{
    /// <summary>
    /// A menu shortcut within a shortcut group.
    /// </summary>
    public class DTOAtalhoMenu
    {
        /// <summary>
        /// Grupo do Atalho
        /// </summary>
        public string GrpCod { get; set; }

        /// <summary>
        /// Grupo de Atalho [NOTNULL]
        /// </summary>
        public string GrpDescr { get; set; }

        /// <summary>
        /// Codigo do Menu
        /// </summary>
        public string SmkCod { get; set; }

        /// <summary>
        /// Tipo do Menu [NOTNULL]
        /// </summary>
        public string SmkTipo { get; set; }

        /// <summary>
        /// Rotulo
        /// </summary>
        public string SmkRot { get; set; }
    }
}
