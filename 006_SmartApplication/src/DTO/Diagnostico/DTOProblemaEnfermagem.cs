using System;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOProblemaEnfermagem
    {
        public string Descricao { get; set; }
        public string DescricaoFilho { get; set; }
        public int PdeNum { get; set; }
        public DateTime PdeDthr { get; set; }
        public string PdeStat { get; set; }
        public string PdePri { get; set; }
        public int PdfNanFSeq { get; set; }
        public string PdeTipo { get; set; }
        public string PdeObs { get; set; }
        /// <summary>
        /// Nullable reference to another problem entry by its number.
        /// </summary>
        public int? PdePdeNum { get; set; }
    }
}
