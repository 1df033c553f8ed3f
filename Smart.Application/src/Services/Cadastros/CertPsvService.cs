/*
 * Links providers to certifiers, and each link holds a PIN and an "S"/"N" active flag. Every
 * operation first gets the caller through AcessoPrestadorService.ObterContextoAsync, and all
 * except the permissions query then check access to the affected provider. Saving validates the
 * certifier against DominioCertificadoras and then inserts or updates the link for that provider
 * and certifier pair. When the saved link is active, the same save also turns off the provider's
 * other active links before one commit.
 */
using Smart.Application.DTO.Cert;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Cert;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Cadastros;

public sealed class CertPsvService
{
    private readonly ICertPsvRepository _repository;
    private readonly AcessoPrestadorService _acessoPrestadorService;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ContadorTabela _contadorTabela;

    public CertPsvService(ICertPsvRepository repository, AcessoPrestadorService acessoPrestadorService, IUnitOfWork unitOfWork, ContadorTabela contadorTabela)
    {
        _repository = repository;
        _acessoPrestadorService = acessoPrestadorService;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
    }

    /// <summary>
    /// No target provider is checked here. The method only returns the caller's own provider code,
    /// which may be null, and their administrator flag.
    /// </summary>
    public async Task<DTOCertPsvPermissoes> ObterPermissoesAsync()
    {
        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        return new DTOCertPsvPermissoes
        {
            PsvCod = contexto.PsvCod,
            Administrador = contexto.Administrador
        };
    }

    public async Task<List<DTOCertPsv>> ListarPorPsvAsync(int psvCod)
    {
        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, psvCod, "consultar");

        var lista = await _repository.ListarPorPsvCodAsync(psvCod);
        return CertPsvDTOCertPsv.ToDtoList(lista);
    }

    public async Task<string> ObterNomePrestadorAsync(int psvCod)
    {
        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, psvCod, "consultar");

        return await _repository.ObterNomePrestadorAsync(psvCod);
    }

    public async Task<DTOCertPsv> SalvarAsync(DTOCertPsv dto)
    {
        if (dto is null)
            throw new SmartWarningException("Dados do vínculo não informados.");

        if (!DominioCertificadoras.Certificadoras.ContainsKey(dto.CertPsvCertId))
            throw new SmartWarningException("Certificadora inválida. Selecione SafeWeb, CertSign, Certillion ou A1.");

        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, dto.CertPsvPsvCod, "alterar");

        // The link is looked up by provider and certifier together, so saving an existing pair
        // updates that link instead of adding a second one.
        var existente = await _repository.ObterPorPsvCodECertIdAsync(dto.CertPsvPsvCod, dto.CertPsvCertId);

        // Turning this link on sets the provider's other active links to "N" in the same commit,
        // so none of them stay active beside this one.
        if (dto.CertPsvAtivo == "S")
        {
            var vinculosDoPrestador = await _repository.ListarPorPsvCodAsync(dto.CertPsvPsvCod);
            foreach (var vinculoOutro in vinculosDoPrestador.Where(v => v.CertPsvCertId != dto.CertPsvCertId && v.CertPsvAtivo == "S"))
            {
                vinculoOutro.CertPsvAtivo = "N";
                await _repository.AtualizarAsync(vinculoOutro);
            }
        }

        if (existente is null)
        {
            var entityNovo = CertPsvDTOCertPsv.ToEntity(dto);
            // The new id comes from the "CTP" counter and is copied back to the DTO, so the caller
            // receives it.
            entityNovo.CertPsvId = await _contadorTabela.ObterContador("CTP", 0);
            await _repository.AdicionarAsync(entityNovo);
            dto.CertPsvId = entityNovo.CertPsvId;
        }
        else
        {
            // Only the PIN and the active flag change on an existing link. The provider and
            // certifier stay as stored.
            existente.CertPsvPin = dto.CertPsvPin;
            existente.CertPsvAtivo = dto.CertPsvAtivo;
            await _repository.AtualizarAsync(existente);
            dto.CertPsvId = existente.CertPsvId;
        }

        if (await _unitOfWork.CommitAsync() <= 0)
            throw new SmartErrorException("Erro ao gravar o vínculo do prestador com a certificadora.");

        return dto;
    }

    public async Task ExcluirAsync(int certPsvId)
    {
        // The link is loaded first because access is checked against the provider stored on the
        // link, not a value sent by the caller.
        var existente = await _repository.ObterPorIdAsync(certPsvId);
        if (existente is null)
            throw new SmartWarningException("Vínculo não encontrado.");

        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, existente.CertPsvPsvCod, "excluir");

        await _repository.RemoverAsync(existente);
        await _unitOfWork.CommitAsync();
    }
}
