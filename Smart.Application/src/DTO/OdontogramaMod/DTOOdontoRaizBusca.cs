/*
 * Holds codes, a note and a DTOOdontoPlano list; qtProcedimentos is a separate field, not computed
 * from procedimentos, so the two can disagree.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoRaizBusca
    {
        public int OdontoRaizCod { get; set; }
        public int DenteRaizCod { get; set; }
        public int DenteCod { get; set; }
        public int SituacaoCod { get; set; }
        public string Obs { get; set; }
        public int qtProcedimentos {  get; set; }
        public List<DTOOdontoPlano> procedimentos { get; set; }
    }
}
