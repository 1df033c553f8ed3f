/*
 * Carries one arcada row with its codes, name and situation, an optional procedure list, and
 * tooth-position fields that are null when absent.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoArcada
    {
        public int OdontoArcadaCod { get; set; }
        public int arcadaCod { get; set; }
        public string arcadaNome { get; set; }
        public string? odontoArcadaSituacao { get; set; }

        /// <summary>
        /// qtProcedimentos is set independently of procedimentos, which may be null even when the
        /// count is above zero.
        /// </summary>
        public int qtProcedimentos { get; set; }

        public List<DTOOdontoPlano>? procedimentos { get; set; }


        public int? DenteArcadaPosicao { get; set; }
        public int? TipoDenteCod { get; set; }
        public int? OdontoDenteCod { get; set; }
        public int DenteCod { get; set; }
        public string NomeDente { get; set; }
        public int? OdontoDenteSituacao { get; set; }
        public bool OdontoDenteAusente { get; set; }
        public bool OdontoDenteGenerico { get; set; }
        public string NomeTapinha { get; set; }
    }
}
