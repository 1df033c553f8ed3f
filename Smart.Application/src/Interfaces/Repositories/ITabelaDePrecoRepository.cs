using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ITabelaDePrecoRepository
{
    Task<Pac?> BuscarPacientePorRegistroAsync(int pacReg);
    Task<ClsPac?> BuscarClassificacaoPacienteAsync(int pacReg);
    Task<List<PacEmp>> BuscarPacienteEmpresasAsync(int pacReg);
    Task<List<CtrSs>> BuscarContratosPorEmpresaAsync(int empCod);

    /// <summary>
    /// Valida se um servico (Strutura de saude) esta dentro da abrangencia de um contrato.
    /// Se o contrato nao possui abrangencia, retorna true (abrange todos).
    /// Se o servico eh o proprio contrato, retorna true.
    /// </summary>
    Task<bool> ValidarAbrangenciaAsync(int empCod, string strCod, string? strStrCod);

    /// <summary>
    /// Obtem preco de um SMK na tabela de precos (PRE).
    /// Tenta primeiro a tabela do contrato, depois a tabela base do convenio.
    /// </summary>
    Task<Pre?> ObterTabelaPrecoSmkAsync(string smkTipo, string smkCod, string? cnvTab, string? cnvBase);

    /// <summary>
    /// Obtem um convenio (Cnv) por codigo.
    /// </summary>
    Task<Cnv?> ObterConvenioPorEmpresaAsync(int empCod);

    /// <summary>
    /// Obtem um SMK por codigo e tipo.
    /// </summary>
    Task<Smk?> ObterSmkPorCodigoAsync(string smkTipo, string smkCod);

    /// <summary>
    /// Obtem contratos aplicaveis para uma empresa, filtrados por data.
    /// </summary>
    Task<List<CtrSsApt>> ObterContratosAptPorEmpresaAsync(int empCod, DateTime dataAtual);

    /// <summary>
    /// Obtem todos os precos de uma tabela responsavel.
    /// </summary>
    Task<List<Pre>> ObterPrecosPorTabelaSmkAsync(string tabCod, string smkTipo, string smkCod);

    /// <summary>
    /// Obtem um preco da tabela (retorna item especifico).
    /// </summary>
    Task<Pre?> ObterPrePorChaveAsync(string preTabCod, string preSmkTipo, string preSmkCod);

    /// <summary>Busca preco por chave e para (and pre.Pre_vstatus<>'C') — alteracao de preco.</summary>
    Task<Pre?> ObterPrePorChaveParaAlteracaoAsync(string preTabCod, string preSmkTipo, string preSmkCod);

    /// <summary>Insere novo registro da tabela de preco (PRE).</summary>
    Task InserirPreAsync(Pre pre);

    /// <summary>
    /// Obtem um item de preco por chave (retorna item especifico).
    /// </summary>
    Task<Pre?> ObterItemPrePorChaveAsync(string preTabCod, string preSmkTipo, string preSmkCod);

    /// <summary>
    /// Conta itens de preco de uma tabela (para paginacao).
    /// </summary>
    Task<int> ContarItensPrePorTabAsync(string tabCod);

    /// <summary>
    /// Lista itens de preco de uma tabela com paginacao.
    /// </summary>
    Task<List<Pre>> ListarItensPrePorTabAsync(string tabCod, int page, int pageSize, string? orderBy);

    // ========== Metodos para Tab (CRUD) ==========

    /// <summary>
    /// Lista tabelas de preco com filtros e paginacao.
    /// </summary>
    Task<List<Tab>> ListarTabAsync(
        string? tabCod = null,
        string? tabNome = null,
        string? tabStatus = null,
        int page = 1,
        int pageSize = 20);

    /// <summary>
    /// Conta tabelas de preco com filtros (para paginacao).
    /// </summary>
    Task<int> ContarTabAsync(
        string? tabCod = null,
        string? tabNome = null,
        string? tabStatus = null);

    /// <summary>
    /// Obtem uma tabela de preco por codigo.
    /// </summary>
    Task<Tab?> ObterTabPorCodigoAsync(string tabCod);

    /// <summary>
    /// Insere nova tabela de preco.
    /// </summary>
    Task InserirTabAsync(Tab tab);

    /// <summary>
    /// Atualiza tabela de preco existente.
    /// </summary>
    Task AtualizarTabAsync(Tab tab);
}
