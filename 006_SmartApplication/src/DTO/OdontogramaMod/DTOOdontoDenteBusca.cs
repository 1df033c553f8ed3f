using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Tooth view for the chart that pairs each face situation with its face name.
    /// </summary>
    public class DTOOdontoDenteBusca
    {
        public int DenteCod { get; set; }

        public string DentePalmer { get; set; }
        public bool DenteDeciduo { get; set; }
        public int? OdontoDenteSituacaoDenteCod { get; set; }
        public bool? Ausente { get; set; }
        public string? OdontoDenteObs { get; set; }
        public string? situacaoL { get; set; }
        public string? situacaoR { get; set; }
        public string? situacaoT { get; set; }
        public string? situacaoB { get; set; }
        public string? situacaoC { get; set; }
        public string? situacaoF { get; set; }

        public string? nomeFaceL { get; set; }
        public string? nomeFaceR { get; set; }
        public string? nomeFaceT { get; set; }
        public string? nomeFaceB { get; set; }
        public string? nomeFaceC { get; set; }
        public string? nomeFaceF { get; set; }

        /// <summary>
        /// Nullable, so it is null when no related tooth applies.
        /// </summary>
        public int? denteRelativo { get; set; }

        public int qtProcedimentos { get; set; }
        public List<DTOOdontoPlano>? procedimentos { get; set; }
        public bool? dentePermanente { get; set; }
    }
}
