/*
 * Looks up users and user groups from optional query filters and returns the password rules that
 * apply to a login. List results are checked by count, so an empty list becomes 204. The password
 * rules are checked for an empty string instead.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Usuario;
using Smart.Application.Services.Cadastros;
using System.Threading.Tasks;

namespace Smart.Api.Controllers
{
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class UsuarioController : ControllerBase
    {
        private readonly UsuarioService _usuarioService;

        public UsuarioController(UsuarioService usuarioService)
        {
            _usuarioService = usuarioService;
        }

        [HttpGet]
        public async Task<IActionResult> Buscar(
            [FromQuery] string? usrLogin,
            [FromQuery] int? usrCod,
            [FromQuery] string? usrGrupo,
            [FromQuery] string? usrNome)
        {
            DTOUsuarioFiltro filtro = new DTOUsuarioFiltro();
            filtro.UsrLogin = usrLogin;
            // An absent usrCod is sent to the service as 0.
            filtro.UsrCod = usrCod ?? 0;
            // The query name usrGrupo maps onto the filter's UsrGrp property.
            filtro.UsrGrp = usrGrupo;
            filtro.UsrNome = usrNome;

            var retorno = await _usuarioService.BuscarUsuariosAsync(filtro);

            if (retorno.Count > 0)
            {
                return Ok(retorno);
            }

            return NoContent();
        }

        [HttpGet("grupos")]
        public async Task<IActionResult> BuscarGrupos(
            [FromQuery] string? grpCod,
            [FromQuery] string? grpDescr,
            [FromQuery] string? usrLogin)
        {
            DTOGrp filtro = new DTOGrp();
            filtro.GrpCod = grpCod;
            filtro.GrpDescr = grpDescr;
            filtro.UsrLogin = usrLogin;

            var retorno = await _usuarioService.BuscarGruposAsync(filtro);

            if (retorno.Count > 0)
            {
                return Ok(retorno);
            }

            return NoContent();
        }

        /// <summary>
        /// Uses POST with a Login body rather than query parameters; the service returns the rules
        /// as a single string.
        /// </summary>
        [HttpPost("regras-senha")]
        public async Task<IActionResult> BuscarRegras(
            [FromBody] Smart.Application.DTO.Usuario.Login login)
        {

            var regraSenha = await _usuarioService.BuscarRegrasSenhaAsync(login);

            // Null and empty strings both lead to 204.
            if (!string.IsNullOrEmpty(regraSenha))
            {
                return Ok(regraSenha);
            }

            return NoContent();
        }
    }
}
