using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Configuracoes
{
    /// <summary>
    /// One setting; lowercase names mirror the source columns.
    /// </summary>
    public class DTOIni
    {
        /// <summary>
        /// Identifica a area do sistema [NOTNULL]
        /// </summary>
        public string sessao { get; set; }

        /// <summary>
        /// Parametro Smart
        /// </summary>
        public string parametro { get; set; }

        /// <summary>
        /// Valor Padrao do Parametro
        /// </summary>
        public string valorDefault { get; set; }

        /// <summary>
        /// Valor do Parametro
        /// </summary>
        public string valor { get; set; }

        /// <summary>
        /// Descricao do Parametro
        /// </summary>
        public string descr { get; set; }
    }
}
