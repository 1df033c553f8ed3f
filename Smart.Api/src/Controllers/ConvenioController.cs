/*
 * Looks up Convenio records for authenticated callers through ConvenioService. Records can be
 * found by optional code and name, or by a strCod.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Convenio;
using Smart.Application.Services.Cadastros;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class ConvenioController : ControllerBase
{
    private readonly ConvenioService _convenioService;

    public ConvenioController(ConvenioService convenioService)
    {
        _convenioService = convenioService;
    }

    [HttpGet]
    public async Task<IActionResult> BuscarConvenio([FromQuery] string? cnvCod, [FromQuery] string? cnvNome)
    {
        // Both filters are optional and are copied into a new DTOConvenio. When neither is
        // supplied, both properties stay null and the DTO is still sent.
        DTOConvenio d = new DTOConvenio();
        d.CnvCod = cnvCod;
        d.CnvNome = cnvNome;
        var result = await _convenioService.BuscarConvenioAsync(d);
        // Count is read directly, so this action expects a non-null collection, and an empty one
        // becomes 204.
        if (result.Count > 0)
            return Ok(result);
        else
            return NoContent();
    }

    [HttpGet("convenio-unidade")]
    public async Task<IActionResult> BuscarConvenioUnidade([FromQuery] string strCod)
    {

        var result = await _convenioService.BuscarConvenioUnidadeAsync(strCod);
        // This action tests for null rather than Count, so a non-null empty result returns 200.
        if (result != null)
            return Ok(result);
        else
            return NoContent();

    }
    
}
