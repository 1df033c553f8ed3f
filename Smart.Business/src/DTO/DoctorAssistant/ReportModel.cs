using System.Collections.Generic;
using System.Text.Json;

namespace Smart.Business.DTO.DoctorAssistant
{
    /// <summary>
    /// Relatorio
    /// </summary>
    public class ReportModel
    {
        /// <summary>
        /// Especialidade
        /// </summary>
        public string Specialty { get; set; }

        /// <summary>
        /// Conteudo
        /// </summary>
        public Dictionary<string, object> Content { get; set; }
    }
}
