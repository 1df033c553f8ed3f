/*
 * Keeps an A1 certificate record keyed by provider code, which can be read, replaced or deleted.
 * Every call first checks through AcessoPrestadorService that the caller is an administrator or
 * belongs to that provider. On save, the file, identifier and password are validated and then
 * encrypted with CertA1Crypto. The record is either inserted with a new id from ContadorTabela or
 * written over the existing one, and then committed through the unit of work.
 */
using Smart.Application.DTO.Cert;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Cert;
using Smart.Application.ServiceUtil;
using Smart.Application.UTIL;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Cadastros;

public sealed class CertA1Service
{
    /// <summary>
    /// The file extension is compared after lowercasing, so "CERT.PFX" is accepted.
    /// </summary>
    private static readonly string[] ExtensoesPermitidas = { ".pfx", ".p12" };
    /// <summary>
    /// 10 * 1024 * 1024 = 10,485,760 bytes. A file of exactly that size passes, because the check
    /// rejects only sizes greater than the limit.
    /// </summary>
    private const long TamanhoMaximoArquivo = 10 * 1024 * 1024; // 10 MB
    /// <summary>
    /// This limit applies to the encrypted password text, not to the password the user typed.
    /// </summary>
    private const int SenhaCriptografadaMaxLength = 100;

    private readonly ICertA1Repository _repository;
    private readonly AcessoPrestadorService _acessoPrestadorService;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ContadorTabela _contadorTabela;

    public CertA1Service(
        ICertA1Repository repository,
        AcessoPrestadorService acessoPrestadorService,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela)
    {
        _repository = repository;
        _acessoPrestadorService = acessoPrestadorService;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
    }

    /// <summary>
    /// Access is checked before the lookup. The method returns null when the provider has no
    /// certificate.
    /// </summary>
    public async Task<DTOCertA1?> ObterPorPsvAsync(int psvCod)
    {
        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, psvCod, "consultar");

        var entidade = await _repository.ObterPorPsvCodAsync(psvCod);
        return entidade is null ? null : CertA1DTOCertA1.ToDto(entidade);
    }

    public async Task<DTOCertA1> SalvarAsync(int psvCod, string identificador, string senha, string nomeArquivo, byte[] conteudoArquivo)
    {
        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, psvCod, "alterar");

        if (conteudoArquivo is null || conteudoArquivo.Length == 0)
            throw new SmartWarningException("Selecione o arquivo do certificado A1.");

        if (conteudoArquivo.Length > TamanhoMaximoArquivo)
            throw new SmartWarningException("O arquivo do certificado A1 deve ter no máximo 10 MB.");

        // Path.GetExtension returns only the last extension with its dot, so "cert.backup.pfx"
        // gives ".pfx". A name with no extension gives an empty result and is rejected.
        var extensao = Path.GetExtension(nomeArquivo)?.ToLowerInvariant();
        if (string.IsNullOrEmpty(extensao) || !ExtensoesPermitidas.Contains(extensao))
            throw new SmartWarningException("O certificado A1 deve ser um arquivo .pfx ou .p12.");

        // Only digits are kept, so "123.456.789-01" becomes "12345678901", which has 11 digits and
        // is accepted as a CPF. Any other digit count is refused, including zero for a null
        // identifier.
        var identificadorLimpo = new string((identificador ?? string.Empty).Where(char.IsDigit).ToArray());
        if (identificadorLimpo.Length != 11 && identificadorLimpo.Length != 14)
            throw new SmartWarningException("Informe um CPF (11 dígitos) ou CNPJ (14 dígitos) válido.");

        if (string.IsNullOrWhiteSpace(senha))
            throw new SmartWarningException("Informe a senha do certificado A1.");

        // The password is encrypted before its length is checked, because the limit is on the
        // stored encrypted form.
        var senhaCriptografada = CertA1Crypto.EncryptTexto(senha);
        if (senhaCriptografada.Length > SenhaCriptografadaMaxLength)
            throw new SmartWarningException("Senha do certificado A1 muito longa.");

        var arquivoCriptografado = CertA1Crypto.EncryptBytes(conteudoArquivo);

        // The lookup uses the provider code alone, so a save either creates the provider's record
        // or overwrites the one found.
        var existente = await _repository.ObterPorPsvCodAsync(psvCod);
        if (existente is null)
        {
            var novo = new CertA1
            {
                CertA1Id = await _contadorTabela.ObterContador("CA1", 0),
                CertA1PsvCod = psvCod,
                CertA1NomeArquivo = nomeArquivo,
                CertA1ExtensaoArquivo = extensao,
                CertA1Arquivo = arquivoCriptografado,
                CertA1Identificador = identificadorLimpo,
                CertA1Senha = senhaCriptografada
            };
            await _repository.AdicionarAsync(novo);

            // A commit that reports no affected rows is treated as a failed write.
            if (await _unitOfWork.CommitAsync() <= 0)
                throw new SmartErrorException("Erro ao gravar o certificado A1.");

            return CertA1DTOCertA1.ToDto(novo);
        }

        // The id and provider code stay as stored, and every other field is replaced. This
        // includes the password, which the checks above require on every save.
        existente.CertA1NomeArquivo = nomeArquivo;
        existente.CertA1ExtensaoArquivo = extensao;
        existente.CertA1Arquivo = arquivoCriptografado;
        existente.CertA1Identificador = identificadorLimpo;
        existente.CertA1Senha = senhaCriptografada;
        await _repository.AtualizarAsync(existente);

        if (await _unitOfWork.CommitAsync() <= 0)
            throw new SmartErrorException("Erro ao gravar o certificado A1.");

        return CertA1DTOCertA1.ToDto(existente);
    }

    public async Task ExcluirAsync(int psvCod)
    {
        var contexto = await _acessoPrestadorService.ObterContextoAsync();
        AcessoPrestadorService.GarantirAcesso(contexto, psvCod, "excluir");

        // If no record exists, the caller gets a warning instead of a silent success.
        var existente = await _repository.ObterPorPsvCodAsync(psvCod);
        if (existente is null)
            throw new SmartWarningException("Certificado A1 não encontrado.");

        await _repository.RemoverAsync(existente);
        await _unitOfWork.CommitAsync();
    }
}
