/*
 * Manages the registration of certificate providers and their parameter rows. The code validates
 * each provider against a fixed dictionary and mirrors the parameter list it receives, then
 * persists everything with a single unit-of-work commit. Save creates the provider and all its
 * parameters when none exists. Otherwise it updates the provider's fields and reconciles the
 * stored parameters against the incoming ones. Each new parameter gets its id from the shared
 * table counter. Deletion removes the parameters before the provider and then commits.
 */
using Smart.Application.DTO.Cert;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Cert;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Cadastros;

public sealed class CertService
{
    private readonly ICertRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ContadorTabela _contadorTabela;

    public CertService(ICertRepository repository, IUnitOfWork unitOfWork, ContadorTabela contadorTabela)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
    }

    public async Task<List<DTOCert>> ListarAsync()
    {
        List<Cert> certificadoras = await _repository.ListarComParametrosAsync();
        return CertDTOCert.ToDtoList(certificadoras);
    }

    /// <summary>
    /// Returns null when no provider with this id exists, instead of throwing.
    /// </summary>
    public async Task<DTOCert?> ObterAsync(int certId)
    {
        Cert? certificadora = await _repository.ObterComParametrosAsync(certId);
        return certificadora is null ? null : CertDTOCert.ToDto(certificadora);
    }

    /// <summary>
    /// The incoming DTO is modified and returned: CertNome is overwritten from the dictionary, and
    /// every newly added parameter gets its CertCfgId and CertCfgCertId filled in.
    /// </summary>
    public async Task<DTOCert> SalvarAsync(DTOCert dto)
    {
        if (dto is null)
        {
            throw new SmartWarningException("Dados da certificadora não informados.");
        }

        // CertId must be a key of DominioCertificadoras.Certificadoras. The stored name always
        // comes from that dictionary, never from the client.
        if (!DominioCertificadoras.Certificadoras.TryGetValue(dto.CertId, out string? nome))
        {
            throw new SmartWarningException("Certificadora inválida. Selecione SafeWeb, CertSign, Certillion, A1 ou IntegraICP.");
        }

        dto.CertNome = nome;

        Cert? existente = await _repository.ObterComParametrosAsync(dto.CertId);

        if (existente is null)
        {
            Cert novaCertificadora = CertDTOCert.ToEntity(dto);
            await _repository.AdicionarAsync(novaCertificadora);

            // Each parameter takes an id from the counter before it is added, so any id sent by
            // the client for a new provider is replaced.
            foreach (DTOCertCfg parametro in dto.Parametros)
            {
                int certCfgId = await _contadorTabela.ObterContador("CTC", 0);
                parametro.CertCfgId = certCfgId;
                parametro.CertCfgCertId = dto.CertId;
                await _repository.AdicionarParametroAsync(CertDTOCert.ToEntityCfg(parametro));
            }
        }
        else
        {
            existente.CertNome = nome;
            existente.CertPin = dto.CertPin;
            existente.CertAtivo = dto.CertAtivo;
            await _repository.AtualizarAsync(existente);

            // Parameters are reconciled by id. For example, if stored ids are 5, 6 and 7 and the
            // DTO sends 5 (edited), 0 and 9, then 6 and 7 are removed and 5 is updated. The 0 and
            // the 9 both receive fresh counter ids and are inserted, because 9 matches no stored
            // row.
            HashSet<int> idsRecebidos = dto.Parametros
                .Where(p => p.CertCfgId > 0)
                .Select(p => p.CertCfgId)
                .ToHashSet();

            List<CertCfg> parametrosRemovidos = existente.CertCfgs
                .Where(p => !idsRecebidos.Contains(p.CertCfgId))
                .ToList();

            foreach (CertCfg parametroRemovido in parametrosRemovidos)
            {
                await _repository.RemoverParametroAsync(parametroRemovido);
            }

            foreach (DTOCertCfg parametro in dto.Parametros)
            {
                // Ids of zero or less, and positive ids with no stored match, fall through to the
                // insert path below.
                if (parametro.CertCfgId > 0)
                {
                    CertCfg? parametroExistente =
                        existente.CertCfgs.FirstOrDefault(p => p.CertCfgId == parametro.CertCfgId);

                    if (parametroExistente is not null)
                    {
                        parametroExistente.CertCfgParam = parametro.CertCfgParam;
                        parametroExistente.CertCfgDefault = parametro.CertCfgDefault;
                        await _repository.AtualizarParametroAsync(parametroExistente);
                        continue;
                    }
                }

                int novoId = await _contadorTabela.ObterContador("CTC", 0);
                parametro.CertCfgId = novoId;
                parametro.CertCfgCertId = dto.CertId;
                await _repository.AdicionarParametroAsync(CertDTOCert.ToEntityCfg(parametro));
            }
        }

        // All repository changes above are written only here. A result of zero or less aborts the
        // save with an error.
        int resultado = await _unitOfWork.CommitAsync();

        if (resultado <= 0)
        {
            throw new SmartErrorException("Erro ao gravar a certificadora.");
        }

        return dto;
    }

    public async Task ExcluirAsync(int certId)
    {
        Cert? existente = await _repository.ObterComParametrosAsync(certId);

        if (existente is null)
        {
            throw new SmartWarningException("Certificadora não encontrada.");
        }

        // Iterates a snapshot taken with ToList, so the loop does not enumerate CertCfgs while its
        // parameters are being removed.
        foreach (CertCfg parametro in existente.CertCfgs.ToList())
        {
            await _repository.RemoverParametroAsync(parametro);
        }

        // Parameters are removed before their owning provider within the same commit.
        await _repository.RemoverAsync(existente);
        await _unitOfWork.CommitAsync();
    }
}
