/*
 * Holds a TdcCod with an optional name and description, decimal TdcPerc and TdcPercMax that
 * default to 0, and a nullable short TdcAutorizacao.
 */
namespace Smart.Application.DTO.Orcamento
{
    public class DTOTdc
    {
        public string TdcCod { get; set; }
        public string? TdcNome { get; set; }
        public string? TdcDescr { get; set; }
        public decimal TdcPerc { get; set; }
        public decimal TdcPercMax { get; set; }
        public short? TdcAutorizacao { get; set; }
    }
}
