/*
 * Routes licence configuration, validation and usage reporting for Daai to DaaiLicencaService for
 * authenticated callers. The configuration check and licence validation return the service result
 * with 200. The three write actions read every input from the query string, await the service and
 * answer 200 with no body whenever the call completes. A failure reaches the caller only as an
 * exception.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.Services.Clinico;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class DaaiController : ControllerBase
{
    private readonly DaaiLicencaService _daaiLicencaService;

    public DaaiController(DaaiLicencaService daaiLicencaService)
    {
        _daaiLicencaService = daaiLicencaService;
    }

    [HttpGet("verificar-configuracao")]
    public async Task<IActionResult> VerificarConfiguracao()
    {
        var result = await _daaiLicencaService.VerificarConfiguracaoAsync();
        return Ok(result);
    }

    [HttpPost("validar-licenca")]
    public async Task<IActionResult> ValidarLicenca([FromQuery] string cpf)
    {
        var result = await _daaiLicencaService.ValidarLicencaAsync(cpf);
        return Ok(result);
    }

    [HttpPost("registrar-uso")]
    public async Task<IActionResult> RegistrarUso(
        [FromQuery] string cpf,
        [FromQuery] string procedimento,
        [FromQuery] string profissional,
        [FromQuery] int duracao,
        [FromQuery] string status,
        [FromQuery] int idConexao,
        [FromQuery] string token)
    {
        await _daaiLicencaService.RegistrarUsoAsync(cpf, procedimento, profissional, duracao, status, idConexao, token);
        return Ok();
    }

    [HttpPost("liberar-licenca")]
    public async Task<IActionResult> LiberarLicenca(
        [FromQuery] string cpf,
        [FromQuery] int idConexao,
        [FromQuery] string token)
    {
        await _daaiLicencaService.LiberarLicencaAsync(cpf, idConexao, token);
        return Ok();
    }

    [HttpPost("adicionar-pendencia")]
    public async Task<IActionResult> AdicionarPendencia(
        [FromQuery] string cpf,
        [FromQuery] int idConexao,
        [FromQuery] string procedimento,
        [FromQuery] int duracao,
        [FromQuery] string status)
    {
        await _daaiLicencaService.AdicionarPendenciaAsync(cpf, idConexao, procedimento, duracao, status);
        return Ok();
    }
}
