using Smart.Domain.Entities;
using Smart.Application.DTO.Alerta;
using Smart.Application.DTO.Clinico;

namespace Smart.Application.Interfaces.Repositories;

/// <summary>
/// Alert repository: alerts, patient allergies, alert types and substances used for autocomplete.
/// </summary>
public interface IAlertaRepository
{
    /// <summary>
    /// Persists a new App record; whether it is written at once or on a later save depends on the
    /// implementation.
    /// </summary>
    Task AdicionarAsync(App entity);
    /// <summary>
    /// Returns null when no App has the given id.
    /// </summary>
    Task<App?> ObterPorIdAsync(int appId);

    /// <summary>
    /// Lista as alergias registradas em um paciente. Por padrão retorna
    /// apenas as ativas (are_dt_fim = null); use <paramref name="incluirInativos"/>
    /// pra trazer o histórico completo.
    /// hspNum é recebido por simetria com a assinatura Node mas não
    /// participa da query (tabela sem chave hsp).
    /// </summary>
    Task<List<DTOAlergiaDetalhe>> ListarPorPacienteAsync(
        int pacReg, int? hspNum, bool incluirInativos);

    /// <summary>
    /// Tipos de alerta ativos (TAP) pra popular o dropdown "Incluir alerta".
    /// Retorna apenas itens com tap_sta = 'A' (ativo).
    /// </summary>
    Task<List<DTOTipoAlerta>> ListarTiposAlertaAsync();

    /// <summary>
    /// Substâncias pra autocompletar o nome da alergia. Equivalente funcional
    /// à listagem de medicamentos do Node (/medicamentos/listagemMedicamentos2013),
    /// filtrando apenas mde_tipo='ml' (substância simples — sem componente casado,
    /// na terminologia legacy).
    /// Filtro casa MDE_ID (contains) OU MDE_NOME (starts-with após trim) — mesmo
    /// padrão do VbTransacoesWeb.MedicamentosOracle.ListagemMedicamento... que o
    /// Angular do Node consumia via $scope.buscaIndividual.substanciaAtiva.
    /// </summary>
    Task<List<DTOSubstancia>> ListarSubstanciasAsync(string? filtro);

    /// <summary>
    /// Retorna TAP inteira (entidade) — policy faz os checks de tap_gp_tbl/tap_gp_urg.
    /// null se não existe.
    /// </summary>
    Task<Tap?> ObterTipoAlertaAsync(string tapCod);
}
