namespace Smart.Application.DTO.Orcamento
{
    /// <summary>
    /// Estimate bundled with its related entities, any of which may be null.
    /// </summary>
    public class DTOOrcamentoDetalhe
    {
        public Domain.Entities.Orp? orcamento { get; set; }
        public Domain.Entities.TdcMtv? tdcMtv { get; set; }
        public Domain.Entities.Usr? usuario { get; set; }
        public Domain.Entities.Psv? prestador { get; set; }
        public Domain.Entities.Str? unidade { get; set; }
    }
}
