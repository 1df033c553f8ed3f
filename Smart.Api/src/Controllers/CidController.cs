/*
 * Serves read-only lookups of Cid records to authenticated callers through CidService. Records can
 * be found by code, name and a free search term, or as the favourites stored for one psvCod.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.Services.Cadastros;
using Smart.Application.DTO.Cids;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class CidController : ControllerBase
{
    private readonly CidService _cidService;

    public CidController(CidService cidService)
    {
        _cidService = cidService;
    }

    [HttpGet]
    public async Task<IActionResult> Buscar([FromQuery] string cidCod, [FromQuery] string cidNome, [FromQuery] string busca)
    {
        var result = await _cidService.BuscaAsync(cidCod, cidNome, busca);
        // Only null maps to 204. A non-null result goes out as 200 even when it holds nothing.
        if (result != null)
            return Ok(result);
        else
            return NoContent();
    }

    [HttpGet("favorito")]
    public async Task<IActionResult> BuscarCidFavorito([FromQuery] int psvCod)
    {
        var result = await _cidService.BuscaCidFavoritoAsync(psvCod);
        if (result != null)
            return Ok(result);
        else
            return NoContent();
    }


}
