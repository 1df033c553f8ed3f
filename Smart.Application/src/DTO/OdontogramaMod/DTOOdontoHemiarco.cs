/*
 * Carries one hemiarco row with codes, name, situation and an optional procedure list, plus
 * ArcadaCod and OdontoArcadaCod links.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoHemiarco
    {
        public int OdontoHemiarcoCod { get; set; }
        public int hemiarcoCod { get; set; }
        public string hemiarcoNome { get; set; }
        public string? odontoHemiarcoSituacao { get; set; }

        public int qtProcedimentos { get; set; }

        public List<DTOOdontoPlano>? procedimentos { get; set; }


        public int? ArcadaCod { get; set; }
        public string NomeTapinha { get; set; }
        /// <summary>
        /// DenteArcadaPosicao is non-nullable here, so an unset value reads as 0, unlike the
        /// nullable field of the same name in DTOOdontoArcada.
        /// </summary>
        public int DenteArcadaPosicao { get; set; }
        public int? TipoDenteCod { get; set; }
        public int? OdontoArcadaCod { get; set; }
    }
}
