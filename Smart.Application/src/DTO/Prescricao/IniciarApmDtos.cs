using System;
using System.Collections.Generic;
using Smart.Util;
using System.ComponentModel.DataAnnotations;

namespace Smart.Application.DTO.Prescricao;

/// <summary>
/// Request para iniciar fluxo de abertura de APM pelo front.
/// </summary>
public sealed class DTOIniciarApmRequest
{
    public int PacReg { get; set; }
    public int HspNum { get; set; }
    public int PsvCod { get; set; }
}

/// <summary>
/// Dados informados no formulario de abertura de nova APM.
/// </summary>
public sealed class DTOAberturaApm
{
    public int PsvCodResp { get; set; }
    public int PsvCodAss { get; set; }
    public DateTime DtApm { get; set; }
    /// <summary>
    /// Area and Obs have no initializer and stay null until they are assigned.
    /// </summary>
    public string Area { get; set; }
    public string Obs { get; set; }
    /// <summary>
    /// Matches DTODadosDefaultApm.TipoDefault, so an unfilled form and the suggested defaults
    /// agree.
    /// </summary>
    public string Tipo { get; set; } = "P";
    /// <summary>
    /// Starts at 1, while DTODadosDefaultApm.PrazoDefault starts at 0 unless it is set.
    /// </summary>
    public int Dias { get; set; } = 1;
    public string? JustificativaRetroativo { get; set; }
}

/// <summary>
/// Resposta da logica pre-APM para o front-end.
/// </summary>
public sealed class DTOIniciarApmResponse
{
    public SituacaoIniciarApm Situacao { get; set; }
    public List<DTOApmExistente> ApmsExistentes { get; set; } = new();
    /// <summary>
    /// Created empty, so the response always carries a defaults object even when nothing fills it.
    /// </summary>
    public DTODadosDefaultApm DadosDefault { get; set; } = new();
    public bool ExibirFormularioAbertura { get; set; }
}

/// <summary>
/// Item resumido das APMs ativas que podem ser reutilizadas.
/// </summary>
public sealed class DTOApmExistente
{
    public short ApmNum { get; set; }
    public DateTime? Dthr { get; set; }
    public string? MedNome { get; set; }
    public string? MedAssNome { get; set; }
    public string? Tipo { get; set; }
}

/// <summary>
/// Valores padrao retornados para pre-preenchimento do formulario.
/// </summary>
public sealed class DTODadosDefaultApm
{
    public int MedicoRespDefault { get; set; }
    public string TipoDefault { get; set; } = "P";
    public int PrazoDefault { get; set; }
}

/// <summary>
/// Payload de gravacao "atomica" da receita (APM + itens).
/// </summary>
public sealed class DTOGravarReceita
{
    public short? ApmNumExistente { get; set; }
    public DTOAberturaApm? AberturaApm { get; set; }
    public bool IgnorarAvisos { get; set; }
    /// <summary>
    /// Both arrays start empty rather than null, so a payload without items still iterates cleanly.
    /// </summary>
    public DTOPscResumo[] Itens { get; set; } = Array.Empty<DTOPscResumo>();
    public DTOPscResumo[] ItensExcluidos { get; set; } = Array.Empty<DTOPscResumo>();
}
