/*
 * Bundles header values with the DTOSmk items listed in servicos.
 */
using Smart.Application.DTO.ServicoMaterialKit;
using System.Collections.Generic;

namespace Smart.Application.DTO.EncaminhamentoSmk
{
    public class DTOEncaminhamentoSmk
    {
        public string? strSolicitante { get; set; }
        public string? strAtendente { get; set; }
        public int empCod { get; set; }
        public string prioridade { get; set; }
        public string status { get; set; }
        public string descricao { get; set; }
        public string psv { get; set; }
        /// <summary>
        /// servicos has no initializer, so it is null until assigned and must be set before
        /// anything iterates it.
        /// </summary>
        public List<DTOSmk> servicos { get; set; }
        public int? encId { get; set; }
    }
}
