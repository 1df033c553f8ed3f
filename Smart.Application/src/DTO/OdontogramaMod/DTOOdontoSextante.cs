namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// One sextant entry on a chart. Its situation is a string code, while tooth situations use an
    /// int.
    /// </summary>
    public class DTOOdontoSextante
    {
        public int OdontoSextanteCod { get; set; }
        //código do sextante (na tabela sextante do SMART2)
        public int sextanteCod { get; set; }
        //nome do sextante
        public string sextanteNome { get; set; }
        //código da situação do sextante
        public string odontoSextanteSituacao { get; set; }
        public int? DenteCod { get; set; }
        public int? ArcadaCod { get; set; }
        public int? HemiarcoCod { get; set; }
        public string NomeTapinha { get; set; }
        public int DenteArcadaPosicao { get; set; }
        public int? TipoDenteCod { get; set; }
        public int? OdontoArcadaCod { get; set; }
    }
}
