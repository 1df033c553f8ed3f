/*
 * Declares data access for external lab referrals: lookups of companies, providers, sectors and
 * referral rows, service listings and searches, and writes on the referral aggregate. The write
 * methods return no task or value, unlike the asynchronous reads above them.
 */
using Smart.Domain.Entities;
using Smart.Application.DTO.Encaminhamento;
using Smart.Application.DTO.ServicoMaterialKit;

namespace Smart.Application.Interfaces.Repositories;

public interface ISmkRepository
{
    Task<Emp?> BuscarEmpresaPorCodigoAsync(int empCod);
    Task<Psv?> BuscarPrestadorPorCodigoAsync(int psvCod);
    Task<Str?> BuscarSetorPorCodigoAsync(string strCod);
    Task<EncLabExt?> BuscarEncaminhamentoPorIdAsync(int encId);
    /// <summary>
    /// A referral's service is found by the pair of referral id and service code.
    /// </summary>
    Task<EncLabExtSmk?> BuscarServicoEncaminhamentoAsync(int encId, string smkCod);
    Task<List<DTOEncaminhamento>> ListarEncaminhamentosAsync(int psvcod, int pacreg, DateTime dthrIni, DateTime dthrFim);
    Task<List<DTOSmk>> ListarServicosExternosPorEmpresaAsync(int empCod, string? busca);
    Task<List<DTOSmk>> ListarServicosEncaminhamentoPorEmpresaAsync(int empCod, int? encId);
    Task<List<Smk>> BuscarServicosAtivosContendoAsync(string smkTipo, string smkCod, string smkNome, string smkRot, string busca);
    // Escrita — Aggregate EncLabExt
    void AdicionarEncaminhamento(EncLabExt encLabExt);
    void AtualizarEncaminhamento(EncLabExt encLabExt);
    /// <summary>
    /// Adds a whole list of services in one call; the method below adds a single one.
    /// </summary>
    void AdicionarServicosEncaminhamento(List<EncLabExtSmk> servicos);
    void AdicionarServicoEncaminhamento(EncLabExtSmk servico);
}
