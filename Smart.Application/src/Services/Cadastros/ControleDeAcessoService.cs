/*
 * Decides whether a user may use a menu function code, alone or for a batch of codes. The public
 * methods substitute the logged-in user from the request context for an empty login, and they all
 * rely on BuscaPermissaoAsync. That method checks, in order, an always-allowed code, the user's
 * existence, administrator rights for configuration functions, and unconfigured functions. It then
 * checks a group rule with membership at the required level, the user's main group level, and
 * finally per-user allow or deny entries.
 */
using Smart.Application.DTO.ControleDeAcesso;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Cadastros;

public class ControleDeAcessoService
{
    private readonly IControleDeAcessoRepository _repository;
    private readonly IRequestContext _requestContext;

    public ControleDeAcessoService(IControleDeAcessoRepository repository, IRequestContext requestContext)
    {
        _repository = repository;
        _requestContext = requestContext;
    }

    /// <summary>
    /// Retorna uma lista com o nível de permissão de um determinado usuário [SMART_CLIENT_INFORMACOES]
    /// </summary>
    public async Task<List<DTOControleDeAcesso>?> BuscarPermissaoAsync(string login, List<DTOControleDeAcesso> filtro)
    {
        if (string.IsNullOrEmpty(login))
        {
            login = _requestContext.ClaimSmart.Usuario;
        }

        // Each filter item is updated in place and awaited one at a time, and the same list
        // instance is returned.
        foreach (DTOControleDeAcesso f in filtro)
        {
            f.autorizado = await BuscaPermissaoAsync(login, f.FncCod);
        }

        return filtro;
    }

    /// <summary>
    /// Retorna se usuario tem acesso a determinada funcao do menu [SMART_WINDOWS_CLIENT]
    /// </summary>
    public async Task<DTOControleDeAcesso> BuscarPermissaoAsync(string login, string fncCod)
    {
        if (string.IsNullOrEmpty(login))
        {
            login = _requestContext.ClaimSmart.Usuario;
        }

        var autorizado = new DTOControleDeAcesso();
        autorizado.FncCod = fncCod;
        autorizado.autorizado = await BuscaPermissaoAsync(login, fncCod);

        return autorizado;
    }

    public async Task<DTOControleDeAcesso> BuscarPermissaoComFuncaoConfiguradaAsync(string login, string fncCod)
    {
        if (string.IsNullOrEmpty(login))
        {
            login = _requestContext.ClaimSmart.Usuario;
        }

        // Unlike BuscaPermissaoAsync, a function with no Acs or Uaf record is denied here. The
        // full permission check runs only when the function is configured.
        DTOControleDeAcesso autorizado = new ()
        {
            FncCod = fncCod,
            autorizado = await FuncaoEstaConfiguradaAsync(fncCod)
        };

        if (autorizado.autorizado == true)
        {
            autorizado.autorizado = await BuscaPermissaoAsync(login, fncCod);
        }

        return autorizado;
    }

    /// <summary>
    /// The Uaf lookup runs only when no Acs record exists for the code.
    /// </summary>
    public async Task<bool> FuncaoEstaConfiguradaAsync(string fncCod)
    {
        if ((await _repository.BuscarAcsPorFncCodAsync(fncCod)) is not null)
        {
            return true;
        }

        return (await _repository.BuscarUafPorFncCodAsync(fncCod)) is not null;
    }

    /// <summary>
    /// Retorna se usuario tem acesso a determinada funcao do menu [SMART_WINDOWS_CLIENT]
    /// </summary>
    public async Task<bool> BuscaPermissaoAsync(string login, string fncCod)
    {
        if (string.IsNullOrEmpty(login))
        {
            login = _requestContext.ClaimSmart.Usuario;
        }

        // "CPG_AUT" is granted before the user is even looked up, in any letter case.
        if (IsAcessoImediato(login, fncCod))
        {
            return true;
        }

        Domain.Entities.Usr? usuario = await _repository.BuscarUsrPorLoginAsync(login);

        if (usuario is null)
        {
            return false;
        }

        // Only for CFODONTO and CCSLCS: administrators skip every rule below, whether ADM is their
        // main group or an additional group.
        if (await IsAcessoConfiguracaoParaAdministradorAsync(usuario, login, fncCod))
        {
            return true;
        }

        Domain.Entities.Acs? acesso = await _repository.BuscarAcsPorFncCodAsync(fncCod);

        Domain.Entities.Uaf? usuarioAcessoFuncao = null;
        if (acesso is null)
        {
            usuarioAcessoFuncao = await _repository.BuscarUafPorFncCodAsync(fncCod);
        }

        // A function with no Acs or Uaf record is allowed unless its Fnc row has FncBloq "S". A
        // missing Fnc row also allows access.
        if (acesso is null && usuarioAcessoFuncao is null)
        {
            Domain.Entities.Fnc? funcao = await _repository.BuscarFncPorCodAsync(fncCod);
            if (funcao?.FncBloq is "S")
            {
                return false;
            }

            return true;
        }

        if (acesso is not null)
        {
            Domain.Entities.Grp? grpUsuario = await _repository.BuscarGrpPorCodAsync(acesso.AcsGrpCod);
            if (grpUsuario is not null)
            {
                // Grants access when the user belongs to the rule's group at the rule's level.
                // Otherwise the checks continue with the user's main group.
                Domain.Entities.Usg? usuarioGrupo = await _repository.BuscarUsgPorLoginEGrpAsync(login, acesso.AcsGrpCod, acesso.AcsNivel);

                if (usuarioGrupo is not null)
                {
                    return true;
                }
            }
        }

        (string FncCod, string GrpCod, string AcsNivel)? acessoGrupo = await _repository.BuscarAcsPorFncCodEGrpAsync(fncCod, usuario.UsrGrp);

        if (acessoGrupo!=null)
        {
            // Levels are compared as integers, and int.Parse throws if either value is not
            // numeric. For example, UsrNivel "3" against AcsNivel "2" allows access unless a
            // per-user "N" entry exists. With UsrNivel "1", access needs a per-user "S" entry.
            if (int.Parse(usuario.UsrNivel) >= int.Parse(acessoGrupo.Value.AcsNivel))
            {
                var acesssoUsuario = await _repository.BuscarUafPorFncCodELoginAsync(fncCod, login, "N");
       
                if (acesssoUsuario.Count > 0)
                {
                    return false;
                }

                return true;
            }

            var acessouUsuario = await _repository.BuscarUafPorFncCodELoginAsync(fncCod, login, "S");
            if (acessouUsuario.Count == 0)
            {
                return false;
            }

            return true;
        }

        // When the user's main group has no rule for the function, only a per-user "S" entry
        // grants access.
        var acesouUsuarioN = await _repository.BuscarUafPorFncCodELoginAsync(fncCod, login, "S");
        if (acesouUsuarioN.Count == 0)
        {
            return false;
        }

        return true;
    }

    private bool IsAcessoImediato(string login, string fncCod)
    {
        return fncCod.Equals("CPG_AUT", StringComparison.OrdinalIgnoreCase);
    }

    private async Task<bool> IsAcessoConfiguracaoParaAdministradorAsync(Domain.Entities.Usr usuario, string login, string fncCod)
    {
        if (!IsFuncaoConfiguracao(fncCod))
        {
            return false;
        }

        if (string.Equals(usuario.UsrGrp?.Trim(), "ADM", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return await _repository.UsuarioPossuiGrupoAdicionalAsync(login, "ADM");
    }

    private static bool IsFuncaoConfiguracao(string fncCod)
    {
        // Functions that administrators may always open through
        // IsAcessoConfiguracaoParaAdministradorAsync.
        return fncCod.Equals("CFODONTO", StringComparison.OrdinalIgnoreCase) ||
               fncCod.Equals("CCSLCS", StringComparison.OrdinalIgnoreCase);
    }

}
