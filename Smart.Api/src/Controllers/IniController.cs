/*
 * Reads and writes configuration values, addressed by session and parameter, through IniService,
 * one at a time or in batches. It also handles the budget-validity settings and the menu shortcuts
 * for a group. Reads return 204 when the service gives null or an empty list. Writes return 200 on
 * a true flag or a non-empty list and 204 otherwise, so a failed save never produces an error
 * status. The budget-validity and shortcut reads always return 200.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Configuracoes;
using Smart.Application.DTO.Recepcao;
using Smart.Application.Services.Cadastros;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class IniController : ControllerBase
{
    private readonly IniService _iniService;

    public IniController(IniService iniService)
    {
        _iniService = iniService;
    }

    [HttpGet]
    public async Task<IActionResult> BuscarConfiguracao([FromQuery] string sessao, [FromQuery] string parametro, [FromQuery] string valorDefault)
    {
        // The three query values are packed into a DTOIni, the same shape the batch read and the
        // write endpoints take.
        var dtoIni = new DTOIni();
        dtoIni.sessao = sessao;
        dtoIni.parametro = parametro;
        dtoIni.valorDefault = valorDefault;

        var result = await _iniService.BuscarAsync(dtoIni);

        if (result is not null)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpPost("BuscarLote")]
    public async Task<IActionResult> BuscarConfiguracaoIni([FromBody] List<DTOIni> dtoIni)
    {
        var result = await _iniService.BuscarIniLoteAsync(dtoIni);

        if (result.Count > 0)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpPost]
    public async Task<IActionResult> SetarConfiguracao([FromBody] DTOIni[] dtoIni)
    {
        var result = await _iniService.SetarIniAsync(dtoIni);

        if (result)
        {
            return Ok();
        }

        // A false result gives 204 rather than a 4xx, so callers must check for 204 to detect a
        // save that did not succeed.
        return NoContent();
    }

    [HttpGet("orcamento-validade")]
    public async Task<IActionResult> ObterOrcamentoValidade([FromQuery] string strCod)
    {
        var result = await _iniService.ObterConfigValidadeOrcamentoAsync(strCod);
        return Ok(result);
    }

    [HttpPost("orcamento-validade")]
    public async Task<IActionResult> SetarValidadeOrcamento([FromBody] List<DTOStrVal> request)
    {
        var result = await _iniService.SetarValidadeOrcamentoAsync(request);

        if (result)
        {
            return Ok();
        }

        return NoContent();
    }

    [HttpGet("atalho-menu")]
    public async Task<IActionResult> BuscarAtalhoMenu([FromQuery] string grpCod)
    {
        var result = await _iniService.BuscarAtalhosMenuAsync(grpCod);
        return Ok(result);
    }

    [HttpPost("atalho-menu")]
    public async Task<IActionResult> SalvarAtalhoMenu([FromBody] List<DTOAtalhoMenu> atalhos)
    {
        var result = await _iniService.SalvarAtalhosMenuAsync(atalhos);

        // A non-empty returned list counts as success, but its content is not sent back; the
        // client gets an empty 200.
        if (result.Count > 0)
        {
            return Ok();
        }

        return NoContent();
    }
}
