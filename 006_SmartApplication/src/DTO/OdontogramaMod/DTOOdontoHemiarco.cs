using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Hemiarch-level status together with its procedures.
    /// </summary>
    public class DTOOdontoHemiarco
    {
        public int OdontoHemiarcoCod { get; set; }
        public int hemiarcoCod { get; set; }
        public string hemiarcoNome { get; set; }
        public string? odontoHemiarcoSituacao { get; set; }

        public int qtProcedimentos { get; set; }

        public List<DTOOdontoPlano>? procedimentos { get; set; }


    }
}
