/*
 * Forwards authenticated service-order (Os) requests to OrdemServicoService. One POST creates an
 * order, another adds an item through GravarSmmAsync, and a GET searches with filters taken from
 * the query string. Each action awaits one service call and returns 400 when the result is null,
 * otherwise 200 with the result.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.RateLimiting;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.Orcamento;
using Smart.Application.Services.Clinico;

namespace Smart.Api.Controllers
{
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class OsController : ControllerBase
    {
        private readonly OrdemServicoService _os;

        public OsController(OrdemServicoService os)
        {
            _os = os;
        }

        [HttpPost]
        public async Task<IActionResult> Gravar([FromBody] DTONovaOs osm)
        {
            var retorno = await _os.GravarAsync(osm);

            if (retorno is null)
            {
                return BadRequest();
            }

            return Ok(retorno);
        }
        [HttpPost("item")]
        public async Task<IActionResult> AdicionarItemNaOs([FromBody] DTONovaSmm smm)
        {
            var retorno = await _os.GravarSmmAsync(smm);

            if (retorno is null)
            {
                return BadRequest();
            }

            return Ok(retorno);
        }
        [HttpGet]
        public async Task<IActionResult> Buscar([FromQuery] int? osmSerie, [FromQuery] int? osmNum, [FromQuery] int? pacReg,
            [FromQuery] DateTime? dataInicio, [FromQuery] DateTime? dataFim, [FromQuery] bool? mostrarItens)
        {
            // osmSerie arrives as int but the DTO field is short?. The cast is unchecked by
            // default, so 40000 would become -25536. A missing pacReg becomes 0, while the other
            // absent filters stay null.
            var filtro = new DTONovaOs
            {
                OsmSerie = osmSerie.HasValue ? (short?)osmSerie.Value : null,
                OsmNum = osmNum,
                OsmPac = pacReg ?? 0,
                inicioFiltro = dataInicio,
                fimFiltro = dataFim,
                mostrarItens = mostrarItens
            };

            var busca = await _os.BuscarAsync(filtro);
            if (busca is null)
            {
                return BadRequest();
            }
            return Ok(busca);
        }
    }
}
