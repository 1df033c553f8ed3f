using Smart.Domain.Entities;

namespace Smart.Application.DTO.Orcamento
{
    /// <summary>
    /// Groups the quote header, item and service entities for one row of ObterItensOrcamentoAsync.
    /// </summary>
    public class DTOOrcamentoItemVelvibexConnect
    {
        public Orp? orcamento { get; set; }
        public Iop? iop { get; set; }
        public Smk? smk { get; set; }

      
    }
}
