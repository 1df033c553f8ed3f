/*
 * Turns print requests into documents through ImpressaoService and reads page margins through
 * MargensService. The single-print POST returns 204 when the produced base64 text is blank, and
 * the batch POST returns 204 when no document comes back; otherwise both return 200 with the
 * result. The margin endpoints fetch settings for an rcl code and report type, or a generic set,
 * and always return 200.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Impressao;
using Smart.Application.Services;
using Smart.Application.Services.Clinico;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class ImpressaoController : ControllerBase
{
    private readonly ImpressaoService _impressaoService;
    private readonly MargensService _margensService;

    public ImpressaoController(ImpressaoService impressaoService, MargensService margensService)
    {
        _impressaoService = impressaoService;
        _margensService = margensService;
    }

    /// <summary>
    /// With no binding attribute, [ApiController] binds this complex DTO from the request body.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> ObterDocumentoPdf(DTOImpressao dtoImpressao)
    {
        var retorno = await _impressaoService.ImpressaoAsync(dtoImpressao);

        // Trim makes a whitespace-only base64 count as empty, so it also yields 204.
        if (retorno.base64.Trim() == "")
        {
            return NoContent();
        }

        return Ok(retorno);
    }

    [HttpPost("multipla-impressao")]
    public async Task<IActionResult> MultiplaImpressao(DTOImpressao[] dtoImpressao)
    {
        var retorno = await _impressaoService.MultiplaImpressaoAsync(dtoImpressao);

        if (retorno.Count == 0)
        {
            return NoContent();
        }

        return Ok(retorno);
    }

    [HttpGet("margens")]
    public async Task<IActionResult> BuscarMargens([FromQuery] string rclCod, [FromQuery] string tipoLaudo)
    {
        var result = await _margensService.BuscarMargensAsync(new DTOConsultaMargens { RclCod = rclCod, TipoLaudo = tipoLaudo });
        return Ok(result);
    }

    [HttpGet("margens/genericas")]
    public async Task<IActionResult> BuscarMargensGenericas()
    {
        var result = await _margensService.BuscarMargensGenericasAsync();
        return Ok(result);
    }
}
