/*
 * Exchanges a user and password posted to api/Auth/login for a JWT. AuthService.AutenticarAsync
 * checks the credentials, and GerarJwtToken builds the JWT returned in DTOAuthResponse only when a
 * token comes back with no error code. Missing fields give 400 with REQ001, a refused sign-in
 * gives 401 with the service's code and message, and any exception gives 500 with EXC001.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.SmartLabApoio;
using Smart.Application.Services.SmartLabApoio;

namespace SmartLabApoio.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AuthController : ControllerBase
    {
        private readonly AuthService _authService;

        public AuthController(AuthService authService)
        {
            _authService = authService;
        }

        [HttpPost("login")]
        public async Task<ActionResult<DTOAuthResponse>> Login(
            [FromBody] AuthRequestDto request,
            CancellationToken ct)
        {
            // Values made only of whitespace count as missing.
            if (request is null || string.IsNullOrWhiteSpace(request.Usuario) || string.IsNullOrWhiteSpace(request.Senha))
            {
                return BadRequest(new DTOAuthResponse
                {
                    CodigoErro = "REQ001",
                    Mensagem = "Usuário e senha são obrigatórios."
                });
            }

            try
            {
                var (token, codigoErro, mensagemErro) = await _authService.AutenticarAsync(request.Usuario, request.Senha, ct);

                // A sign-in fails on an empty token or on a non-empty error code, so a token that
                // arrives together with an error code is still refused.
                if (string.IsNullOrEmpty(token) || !string.IsNullOrEmpty(codigoErro))
                {
                    return Unauthorized(new DTOAuthResponse
                    {
                        CodigoErro = codigoErro,
                        Mensagem = mensagemErro
                    });
                }

                // Gere o token JWT, with the login as the sign-in looked it up (and stored it)
                var jwt = _authService.GerarJwtToken(request.Usuario.Trim().ToUpperInvariant());

                return Ok(new DTOAuthResponse
                {
                    Token = jwt,
                    CodigoErro = null,
                    Mensagem = null
                });
            }
            catch (Exception)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new DTOAuthResponse
                {
                    CodigoErro = "EXC001",
                    Mensagem = "Erro interno ao processar a autenticação."
                });
            }
        }
    }
}
