/*
 * Holds one tooth of a previous odontogram as returned by the history search. It carries the tooth
 * numbering, status, absence and notes, plus a name and a situation code for each of six face
 * positions.
 */
namespace Smart.Business.DTO.OdontogramaMod
{
    public class DTOOdontoDenteBusca
    {
        public int DenteSu { get; set; }
        public int DenteFdi { get; set; }
        public int DentePalmer { get; set; }
        /// <summary>
        /// Set to true only when the tooth's stored flag is exactly "S".
        /// </summary>
        public bool DenteDeciduo { get; set; }
        public int OdontoDenteSituacaoDenteCod { get; set; }
        public bool Ausente { get; set; }
        public string OdontoDenteObs { get; set; }
        /// <summary>
        /// The suffixes L, R, T, B, C and F map to the left, right, top, low, center and fundo face
        /// codes of the tooth.
        /// </summary>
        public string? nomeFaceL { get; set; }
        public string? nomeFaceR { get; set; }
        public string? nomeFaceT { get; set; }
        public string? nomeFaceB { get; set; }
        public string? nomeFaceC { get; set; }
        public string? nomeFaceF { get; set; }
        /// <summary>
        /// Empty string when the tooth has no face row for that position.
        /// </summary>
        public string? situacaoL { get; set; }
        public string? situacaoR { get; set; }
        public string? situacaoT { get; set; }
        public string? situacaoB { get; set; }
        public string? situacaoC { get; set; }
        public string? situacaoF { get; set; }
        /// <summary>
        /// Both values come from helper lookups keyed by the tooth's FDI number.
        /// </summary>
        public int? denteRelativo { get; set; }
        public int? dentePermanente { get; set; }
    }
}
