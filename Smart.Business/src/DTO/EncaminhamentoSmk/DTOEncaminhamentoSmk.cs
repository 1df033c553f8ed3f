/*
 * Payload that groups the header fields of an Encaminhamento with the list of DTOSmk items it
 * covers.
 */
using Smart.Business.DTO.ServicoMaterialKit;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.EncaminhamentoSmk;

public class DTOEncaminhamentoSmk
{
    public string? strSolicitante { get; set; }
    public string? strAtendente { get; set; }
    public int empCod { get; set; }
    public string? prioridade { get; set; }
    public string? status { get; set; }
    public string? descricao { get; set; }
    public string? psv { get; set; }
    
    /// <summary>
    /// Null and an empty list are different states, so consumers should check for both.
    /// </summary>
    public List<DTOSmk>? servicos { get; set; }
    /// <summary>
    /// This is nullable, unlike empCod, which becomes 0 when omitted.
    /// </summary>
    public int? encId { get; set; }
}
