/*
 * Returns the application version constant as JSON; unlike the other controllers here it carries
 * no Authorize attribute.
 */
using Microsoft.AspNetCore.Mvc;
using Smart.Application.Constantes;

namespace Smart.Api.Controllers
{
    [ApiController]
    [Route("[controller]")]
    public class VersaoController : ControllerBase
    {
        [HttpGet]
        public IActionResult Index()
        {
            return Ok(new { Versao = Informacoes.Versao });
        }
    }
}
