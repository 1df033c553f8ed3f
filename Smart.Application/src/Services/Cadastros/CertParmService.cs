/*
 * Manages a provider's values for a certifier's configuration parameters. Listing starts from the
 * certifier's configuration items, fills in any values the provider has saved and falls back to
 * each item's default. Saving matches the received list against the stored rows, removing,
 * updating and inserting as needed, then returns the merged listing again. Both paths check
 * provider access through AcessoPrestadorService.
 */
using Smart.Application.DTO.Cert;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Cert;
using Smart.Application.ServiceUtil;

namespace Smart.Application.Services.Cadastros;

public sealed class CertParmService
{
    private readonly ICertParmRepository _repository;
    private readonly ICertRepository _certRepository;
    private readonly AcessoPrestadorService _acessoPrestadorService;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ContadorTabela _contadorTabela;

    public CertParmService(
        ICertParmRepository repository,
        ICertRepository certRepository,
        AcessoPrestadorService acessoPrestadorService,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela)
    {
        _repository = repository;
        _certRepository = certRepository;
        _acessoPrestadorService = acessoPrestadorService;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
    }

    /// <summary>
    /// Rows come back in the order of cert.CertCfgs, one per configuration item, and an unknown
    /// certifier gives an empty list. Stored rows whose parameter matches no configuration item are
    /// left out.
    /// </summary>
    public async Task<List<DTOCertParm>> ListarPorPsvECertAsync(int psvCod, int certId)
    {
        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, psvCod, "consultar");

        var cert = await _certRepository.ObterComParametrosAsync(certId);
        if (cert is null)
            return new List<DTOCertParm>();

        var existentes = await _repository.ListarPorPsvECertAsync(psvCod, certId);
        // Rows are keyed by the configuration item they refer to. ToDictionary throws if two
        // stored rows share an item, so each item is expected to have at most one row.
        var existentesPorCfgId = existentes.ToDictionary(p => p.CertParmParam);

        return cert.CertCfgs
            .Select(cfg =>
            {
                if (existentesPorCfgId.TryGetValue(cfg.CertCfgId, out var parmExistente))
                {
                    var dtoExistente = CertParmDTOCertParm.ToDto(parmExistente);
                    dtoExistente.CertParmParamNome = cfg.CertCfgParam;
                    return dtoExistente;
                }

                // An item with no saved value gets id 0, which SalvarListaAsync treats as new and
                // inserts. A null default becomes an empty string.
                return new DTOCertParm
                {
                    CertParmId = 0,
                    CertParmPsvCod = psvCod,
                    CertParmCertId = certId,
                    CertParmParam = cfg.CertCfgId,
                    CertParmParamNome = cfg.CertCfgParam,
                    CertParmValor = cfg.CertCfgDefault ?? string.Empty
                };
            })
            .ToList();
    }

    public async Task<List<DTOCertParm>> SalvarListaAsync(int psvCod, int certId, List<DTOCertParm> parametros)
    {
        if (!DominioCertificadoras.Certificadoras.ContainsKey(certId))
            throw new SmartWarningException("Certificadora inválida.");

        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, psvCod, "alterar");

        var existentes = await _repository.ListarPorPsvECertAsync(psvCod, certId);
        var idsRecebidos = (parametros ?? new List<DTOCertParm>())
            .Where(p => p.CertParmId > 0)
            .Select(p => p.CertParmId)
            .ToHashSet();

        // Stored rows whose id was not sent back are deleted, so the list replaces everything.
        // Sending an empty or null list removes all of the provider's values for this certifier.
        foreach (var entidadeRemover in existentes.Where(e => !idsRecebidos.Contains(e.CertParmId)))
            await _repository.RemoverAsync(entidadeRemover);

        foreach (var parametro in parametros ?? new List<DTOCertParm>())
        {
            // A positive id that matches no stored row is not updated. It falls through and is
            // inserted with a fresh id, like a new entry.
            if (parametro.CertParmId > 0)
            {
                var entidade = existentes.FirstOrDefault(e => e.CertParmId == parametro.CertParmId);
                if (entidade is not null)
                {
                    entidade.CertParmValor = parametro.CertParmValor;
                    await _repository.AtualizarAsync(entidade);
                    continue;
                }
            }

            // The DTO is changed in place before mapping, so the caller's id, provider and
            // certifier values are replaced by the new counter id and the method's arguments.
            parametro.CertParmId = await _contadorTabela.ObterContador("CTR", 0);
            parametro.CertParmPsvCod = psvCod;
            parametro.CertParmCertId = certId;
            await _repository.AdicionarAsync(CertParmDTOCertParm.ToEntity(parametro));
        }

        // Zero affected rows counts as an error only when something was sent. An empty list with
        // no stored rows changes nothing and is allowed.
        if (await _unitOfWork.CommitAsync() <= 0)
        {
            if ((parametros?.Count ?? 0) > 0)
                throw new SmartErrorException("Erro ao gravar os parâmetros da certificadora.");
        }

        // The list is reloaded so the caller gets the stored ids together with the default values
        // for items that still have no saved value.
        return await ListarPorPsvECertAsync(psvCod, certId);
    }
}
