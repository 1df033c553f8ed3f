using System;

namespace Smart.Application.DTO.PedidoExame;

/// <summary>
/// DtPedido is not nullable, so a request that omits it carries DateTime.MinValue into the validity
/// comparison.
/// </summary>
public sealed class DTOValidacaoRestricaoRequest
{
    public int PacReg { get; set; }

    /// <summary>Código do exame que o usuário deseja inserir no pedido.</summary>
    public decimal ExmCod { get; set; }

    /// <summary>Internação atual do paciente. Usado para avaliar a validade temporal da restrição (RES_DTVLDF).</summary>
    public short? HspNum { get; set; }

    /// <summary>Médico solicitante. Usado como atributo do contexto do motor e para o filtro por usuário da restrição.</summary>
    public int? MedCod { get; set; }

    /// <summary>Tipo de solicitação (URGENTE, RETORNO, ROTINA, etc.). Filtro do motor e campo usado no argumento DBLib.</summary>
    public string? StrCod { get; set; }

    /// <summary>Data de referência do pedido para avaliar RES_DTVLDI e RES_DTVLDF.</summary>
    public DateTime DtPedido { get; set; }
}
