namespace Smart.Application.DTO.Impressao
{
    public class DTOMargens
    {
        // Em décimos de milímetro:
        // 1000 = 100,0 mm = 10 cm
        public int MargemEsquerda { get; set; } = 1000;
        public int MargemDireita { get; set; } = 1000;
        public int MargemSuperior { get; set; } = 1000;
        public int MargemInferior { get; set; } = 1000;

        // A4: 21,0 cm x 29,7 cm
        // Em décimos de milímetro: 21000 x 29700
        public int LarguraPapel { get; set; } = 21000;
        public int AlturaPapel { get; set; } = 29700;

        public int? PplId { get; set; }
        public bool PreservarDoDocumento { get; set; }
        /// <summary>
        /// Set to "DEFAULT" until a caller records where the margins came from.
        /// </summary>
        public string Origem { get; set; } = "DEFAULT";
    }
}
