/*
 * Works out who the caller is and whether they may act on a given provider record.
 * ObterContextoAsync builds a tuple of login, linked provider code and administrator flag from the
 * request claims and the user table. GarantirAcesso checks that tuple against a target provider
 * code. Callers fetch the context first, then pass it to the static check before they read or
 * write.
 */
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Cadastros;

public sealed class AcessoPrestadorService
{
    private readonly IControleDeAcessoRepository _controleDeAcessoRepository;
    private readonly IRequestContext _requestContext;

    private const string GrupoAdministrador = "ADM";

    public AcessoPrestadorService(IControleDeAcessoRepository controleDeAcessoRepository, IRequestContext requestContext)
    {
        _controleDeAcessoRepository = controleDeAcessoRepository;
        _requestContext = requestContext;
    }

    /// <summary>
    /// The user is an administrator when their main group, trimmed and compared ignoring case, is
    /// "ADM", so " adm " matches. If it is not, the repository is asked whether "ADM" is one of the
    /// user's additional groups.
    /// </summary>
    public async Task<(string Login, int? PsvCod, bool Administrador)> ObterContextoAsync()
    {
        var login = _requestContext.ClaimSmart?.Usuario;
        if (string.IsNullOrWhiteSpace(login))
            throw new SmartErrorException("Usuário não identificado.");

        var usuario = await _controleDeAcessoRepository.BuscarUsrPorLoginAsync(login);
        if (usuario is null)
            throw new SmartErrorException("Usuário não encontrado.");

        var administrador = string.Equals(usuario.UsrGrp?.Trim(), GrupoAdministrador, StringComparison.OrdinalIgnoreCase);
        if (!administrador)
            administrador = await _controleDeAcessoRepository.UsuarioPossuiGrupoAdicionalAsync(login, GrupoAdministrador);

        return (login, usuario.UsrPsv, administrador);
    }

    /// <summary>
    /// Administrators pass for any target. Other users pass only when their provider code equals
    /// the target, so a non-administrator with no provider code always fails. For example, PsvCod
    /// 5, target 7 and acao "alterar" throw a warning that names that action.
    /// </summary>
    public static void GarantirAcesso((string Login, int? PsvCod, bool Administrador) contexto, int psvCodAlvo, string acao)
    {
        if (contexto.Administrador)
            return;
        if (contexto.PsvCod.HasValue && contexto.PsvCod.Value == psvCodAlvo)
            return;
        throw new SmartWarningException($@"Você só pode {acao} o cadastro do seu próprio prestador.");
    }
}
