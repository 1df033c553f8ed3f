/*
 * Exposes two authenticated read endpoints over DenteService: one returns the faces for a tooth
 * code, the other a tooth list chosen by the deciduo flag. Each answers 200 with the service
 * result, or 204 when the service returns null.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.Services.Cadastros;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class DenteController : ControllerBase
{
    private readonly DenteService _denteService;

    public DenteController(DenteService denteService)
    {
        _denteService = denteService;
    }

    [HttpGet("faces")]
    public async Task<IActionResult> BuscarFaces([FromQuery] int denteCod)
    {
        // Only a null result maps to 204 here; an empty collection would still go back as 200.
        var result = await _denteService.BuscarFacesAsync(denteCod);

        if (result is not null)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpGet("listadente")]
    public async Task<IActionResult> BuscarDentes([FromQuery] bool deciduo)
    {
        var result = await _denteService.BuscarDentesAsync(deciduo);

        if (result is not null)
        {
            return Ok(result);
        }

        return NoContent();
    }
}
