/*
 * Reads text records for clients. One action lists texts by type, band and sector; the other
 * fetches a text for a given patient registration. Both copy the query values into a DTOTexto
 * filter and return 204 when the service yields null.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Textos;
using Smart.Application.Services.Operacional;

namespace Smart.Api.Controllers
{
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class TextosController : ControllerBase
    {
        private readonly TextosService _textosService;

        public TextosController(TextosService textosService)
        {
            _textosService = textosService;
        }

        [HttpGet]
        public async Task<IActionResult> BuscarTextos(
            [FromQuery] string? tipo,
            [FromQuery] string? banda,
            [FromQuery] string? setor)
        {
            DTOTexto filtro = new DTOTexto();
            filtro.CabTipo = tipo;
            filtro.CabBanda = banda;
            filtro.CabStrCod = setor;

            // The second argument is fixed to false for this listing route.
            var retorno = await _textosService.BuscarTextosAsync(filtro, false);

            if (retorno != null)
            {
                return Ok(retorno);
            }

            return NoContent();
        }


        [HttpGet("obtertextopaciente")]
        public async Task<IActionResult> ObterTexto(
            [FromQuery] string? tipo,
            [FromQuery] string? banda,
            [FromQuery] string? setor,
            [FromQuery] string? CabNome,
            [FromQuery] int pacReg)
        {
            DTOTexto filtro = new DTOTexto();
            filtro.CabTipo = tipo;
            filtro.CabBanda = banda;
            filtro.CabStrCod = setor;
            // Only this route also filters by CabNome.
            filtro.CabNome = CabNome;

            // pacReg is a non-nullable int, so when it is omitted from the query it binds as 0 and
            // that value is forwarded.
            var retorno = await _textosService.ObterTexto(pacReg, filtro);

            if (retorno != null)
            {
                return Ok(retorno);
            }

            return NoContent();
        }
    }
}
