namespace Smart.Application.DTO.FilaDeEspera
{
    /// <summary>
    /// Prefixo de totem a chamar em seguida e o prestador do totem.
    /// </summary>
    public class ResultadoPrefixo
    {
        public string Prefixo { get; set; }
        public int PsvTotem { get; set; }
    }
}
