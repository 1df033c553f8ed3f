/*
 * Per-tooth state made of six face strings, codes, counters, the domain OdontoDenteFace entities
 * and six situacao strings; it holds no logic.
 */
using Smart.Domain.Entities;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOSituacaoDenteFaces
    {
        /// <summary>
        /// The six face strings start empty rather than null, so they can be concatenated or
        /// compared without a null check.
        /// </summary>
        public string LEFTI { get; set; } = "";
        public string RIGTHI { get; set; } = "";
        public string TOPO { get; set; } = "";
        public string BAIXO { get; set; } = "";
        public string CENTRO { get; set; } = "";
        public string FUNDO { get; set; } = "";
        public int OdontodenteCod { get; set; }
        public int OdontogramaCod { get; set; }
        public int? DenteCod { get; set; }
        public int? DenteTipo { get; set; }
        public int? DenteSituacao { get; set; }
        public string DenteObs { get; set; }
        public int? DenteTotalCoronLesac { get; set; }
        public int? DenteTotalFrat { get; set; }
        public int? DenteTotalCaries { get; set; }
        public int? DenteTotalDiast { get; set; }
        public int? DenteTotalFaltTrat { get; set; }
        public int? DenteTotalAusenc { get; set; }
        /// <summary>
        /// Holds domain entities directly rather than DTOs, and is null until assigned.
        /// </summary>
        public List<OdontoDenteFace> Faces { get; set; }
        /// <summary>
        /// These have no initializer, unlike the face strings above, so they start null.
        /// </summary>
        public string situacaoL { get; set; }
        public string situacaoR { get; set; }
        public string situacaoT { get; set; }
        public string situacaoB { get; set; }
        public string situacaoC { get; set; }
        public string situacaoF { get; set; }
    }
}
