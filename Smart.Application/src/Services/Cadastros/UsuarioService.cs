/*
 * Passes user, group and provider lookups straight through to the repository. It also builds an
 * encrypted payload describing the password rules for a login. BuscarRegrasSenhaAsync reads five
 * settings from the SMART section through IIni and adds login details and a send time. It
 * serializes all of them as indented JSON and encrypts the text with UtilFormatarDados.Encrypt;
 * only the encrypted string leaves the method.
 */
using System.Security.Claims;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Util;

namespace Smart.Application.Services.Cadastros;

public class UsuarioService
{
    private readonly IUsuarioRepository _usuarioRepository;
    private readonly IIni _ini;

    public UsuarioService(IUsuarioRepository usuarioRepository, IIni ini)
    {
        _usuarioRepository = usuarioRepository;
        _ini = ini; // Inicialize o atributo
    }

    public async Task<List<DTO.Usuario.DTOUsuarioFiltro>> BuscarUsuariosAsync(DTO.Usuario.DTOUsuarioFiltro filtro)
    {
        return await _usuarioRepository.BuscarUsuariosContendoAsync(filtro);
    }    
    
    public async Task<List<DTO.Usuario.DTOGrp>> BuscarGruposAsync(DTO.Usuario.DTOGrp filtro)
    {
        return await _usuarioRepository.BuscarGruposContendoAsync(filtro);
    }

    public async Task<Domain.Entities.Psv> BuscarPrestadorPorUsuarioAsync(DTO.Usuario.DTOUsuarioFiltro filtro)
    {
        return await _usuarioRepository.BuscarPrestadorPorUsuarioAsync(filtro);
    }

    /// <summary>
    /// Missing settings fall back to "N" for each yes/no rule and to an empty string for the
    /// minimum length, so every key is always present in the payload.
    /// </summary>
    public async Task<string> BuscarRegrasSenhaAsync(DTO.Usuario.Login login)
    {

        //Senha forte
        var senhaForte = await _ini.GetIni("SMART", "PWD_SEGURA", "N");
        //Qtd minima caracteres
        var QtdCaracter = await _ini.GetIni("SMART", "PWD_QTDMIN", "");
        //Caracter minusculo
        var minusculo = await _ini.GetIni("SMART", "PWD_ALF_MI", "N");
        //Caracter maisculo
        var maisculo = await _ini.GetIni("SMART", "PWD_ALF_MA", "N");
        //Caracter Especial
        var caracterEspecial = await _ini.GetIni("SMART", "PWD_ESPEC", "N");

        // DataEnvio uses the server's local clock in dd/MM/yyyy HH:mm:ss format. The login fields
        // are copied as given, and the values are serialized as indented JSON.
        var claimValue = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string>
            {
                {"SenhaForte",senhaForte},
                {"CaracterMaiusculo", maisculo},
                {"CaracterMinusculo",minusculo},
                {"QtdCaracteres",QtdCaracter},
                {"CaracterEspecial", caracterEspecial},
                {"UsrLogin", login.username},
                {"DataEnvio", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss")},
                {"Url", login.url },
                {"Cliente", login.site },
                {"Ambiente", login.ambiente },
                {"Unidade", login.unidade }
            },
            new System.Text.Json.JsonSerializerOptions { WriteIndented = true }
        );

        var claims = new[]
        {
            new Claim("jti", Guid.NewGuid().ToString()),
            new Claim(
                "dados",
                UtilFormatarDados.Encrypt(claimValue)
            )
        };

        // The returned text is the encrypted JSON held in the "dados" claim.
        var dadosCriptografados = claims[1].Value.ToString();

        return dadosCriptografados;
    }
}
