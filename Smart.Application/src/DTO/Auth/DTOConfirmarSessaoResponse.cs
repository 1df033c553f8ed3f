/*
 * Returns session tokens with TokenExpired as a long, an optional FncAtendida string and an
 * optional sector described by DTOSetorSessao below.
 */
namespace Smart.Application.DTO.Auth;

public class DTOConfirmarSessaoResponse
{
    public string Token { get; set; }

    public string RefreshToken { get; set; }

    public long TokenExpired { get; set; }

    public string? FncAtendida { get; set; }

    public DTOSetorSessao? SetorSessao { get; set; }
}

public class DTOSetorSessao
{
    public string StrCod { get; set; }

    public string StrNome { get; set; }
}
