/*
 * Reads and saves hospital admissions for a patient register through InternacaoService. The list
 * endpoints answer 204 when the service returns an empty list and 200 with the list otherwise. The
 * save answers 204 when the service returns null. The root GET matches the buscar endpoint with
 * the active flag fixed to true.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Internacao;
using Smart.Application.Services.Atendimento;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class InternacaoController : ControllerBase
{
    private readonly InternacaoService _internacaoService;

    public InternacaoController(InternacaoService internacaoService)
    {
        _internacaoService = internacaoService;
    }
    
    [HttpGet]
    public async Task<IActionResult> BuscarInternacaoAtiva([FromQuery] int pacReg, [FromQuery] int? hspNum)
    {
        var result = await _internacaoService.BuscarInternacaoAsync(pacReg, hspNum, true);

        if (result.Count > 0)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpGet("buscar")]
    public async Task<IActionResult> BuscarInternacao([FromQuery] int pacReg, [FromQuery] int? hspNum, [FromQuery] bool? ativo)
    {
        // ativo is forwarded as sent, so leaving it out passes null to the service instead of
        // true.
        var result = await _internacaoService.BuscarInternacaoAsync(pacReg, hspNum, ativo);

        if (result.Count > 0)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpPost]
    public async Task<IActionResult> SalvarInternacaoAtiva([FromBody] DTOHsp internacao)
    {
        var result = await _internacaoService.SalvarInternacaoAsync(internacao);

        if (result is not null)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpGet("internacoes-paciente")]
    public async Task<IActionResult> ObterInteracoesPaciente([FromQuery] int pacReg, [FromQuery] int? hspNum)
    {
        // hspNum is optional and is forwarded as null when absent, the same as in the two search
        // endpoints.
        var result = await _internacaoService.ObterInteracoesPacienteAsync(pacReg, hspNum);

        if (result.Count > 0)
        {
            return Ok(result);
        }

        return NoContent();
    }
}
