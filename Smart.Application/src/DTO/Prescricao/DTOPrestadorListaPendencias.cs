using System;

namespace Smart.Application.DTO.Prescricao;

/// <summary>
/// DTO enxuto para a tela "Lista de Pendências de Prescrição" na visão do PRESTADOR.
/// Espelha dbo.RECEITAS do SMARTwin, sem nenhuma coluna de Exames ou SADT.
/// </summary>
public class DTOPrestadorListaPendencias
{
    /// <summary>PAC_REG</summary>
    public int? PacReg { get; set; }
    
    /// <summary>PAC_NOME</summary>
    public string? PacNome { get; set; }

    /// <summary>Tipo do cadastro de rascunho online da pendência SMARTMED (RCL_TPCOD).</summary>
    public string? RclTpCod { get; set; }

    /// <summary>Código do cadastro de rascunho online da pendência SMARTMED (RCL_COD).</summary>
    public string? RclCod { get; set; }

    /// <summary>Data e hora da pendência SMARTMED (RCL_DTHR).</summary>
    public DateTime RclDthr { get; set; }

    /// <summary>ROT_TXT</summary>
    public string? SmkRot { get; set; }

    /// <summary>LD_SIGLA</summary>
    public string? SmkLd { get; set; }

    /// <summary>RCL_INDASS</summary>
    public string? RclIndAss { get; set; }

    /// <summary>RCL_STAT</summary>
    public string? RclStat { get; set; }

    /// <summary>RCL_OSMSERIE</summary>
    public int? RclOsmSerie { get; set; }

    /// <summary>RCL_OSMNUM</summary>
    public int? RclOsmNum { get; set; }
}
