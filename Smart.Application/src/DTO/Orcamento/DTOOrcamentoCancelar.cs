using System.Collections.Generic;


namespace Smart.Application.DTO.Orcamento
{
    /// <summary>
    /// Cancellation request that identifies the estimate by OrpNum and records the user doing it.
    /// </summary>
    public class DTOOrcamentoCancelar
    {
        public int OrpNum { get; set; }
        public string? SincronizadoSigop { get; set; }
        public string? Usuario { get; set; }

        //Lista com as nova iops, só recebe na api de cirar
        public List<DTOOrcamentoItem>? dtoIops { get; set; }
    }

}
