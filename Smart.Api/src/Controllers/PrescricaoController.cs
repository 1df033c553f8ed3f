/*
 * Exposes prescription HTTP endpoints. Each action hands its bound input straight to
 * PrescricaoService, or, for the mevo- routes, to ReceitaMevoService, and turns the awaited result
 * into a status code. The controller keeps no state beyond the two injected services, so clients
 * can call the actions in any order. Several reads answer 204 No Content when the service returns
 * null, while the write and list actions answer 200 with whatever comes back.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Prescricao;
using Smart.Application.DTO.Prescricao.Mevo;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Services.Clinico;
using Smart.Application.Services.Operacional;

namespace Smart.Api.Controllers;

/// <summary>
/// Every action needs an authenticated caller, and the route token resolves to the controller name
/// without its suffix.
/// </summary>
[Authorize]
[Route("[controller]")]
[ApiController]
public class PrescricaoController : ControllerBase
{
    private readonly PrescricaoService _prescricaoService;
    private readonly ReceitaMevoService _receitaMevoService;

    public PrescricaoController(PrescricaoService prescricaoService, ReceitaMevoService receitaMevoService)
    {
        _prescricaoService = prescricaoService;
        _receitaMevoService = receitaMevoService;
    }

    [HttpPost("iniciar-apm")]
    public async Task<IActionResult> IniciarApm([FromBody] DTOIniciarApmRequest request)
    {
        var response = await _prescricaoService.VerificarApmAsync(request);

        return Ok(response);
    }

    [HttpPost]
    public async Task<IActionResult> salvarReceita([FromBody] DTOGravarReceita request)
    {
        // The request body is split into five separate arguments, so a new field on
        // DTOGravarReceita reaches the service only if it is added here too. The boolean result
        // becomes the 200 body.
        bool retorno = await _prescricaoService.GravarReceitaAsync(request.Itens, request.ApmNumExistente, request.AberturaApm, request.IgnorarAvisos, request.ItensExcluidos);

        return Ok(retorno);
    }

    [HttpGet]
    public async Task<IActionResult> BuscarPsv([FromQuery] int apmPacReg, [FromQuery] int apmHsp, [FromQuery] int apmNum)
    {
        var retorno = await _prescricaoService.BuscarPrescricaoAsync(apmPacReg, apmHsp, apmNum);
        // A null result maps to 204 rather than 404, so clients must read an empty response as
        // nothing stored for that apmPacReg, apmHsp and apmNum.
        if (retorno != null) { return Ok(retorno); }
        return NoContent();
    }

    [HttpGet("buscar-adp")]
    public async Task<IActionResult> BuscaAdps()
    {
        var resultado = await _prescricaoService.BuscarAdpAsync();
        if (resultado != null) { return Ok(resultado);}
        return NoContent();
    }

    [HttpGet("buscar-medicamentos")]
    public async Task<IActionResult> Buscar([FromQuery] string filtro)
    {
        var resultado = await _prescricaoService.BuscarAsync(filtro);

        return Ok(resultado);
    }

    [HttpPost("excluir-item")]
    public async Task<IActionResult> ExcluirItem(DTOPscResumo request)
    {
        var resultado = await _prescricaoService.ExcluirItemReceitaAsync(request);
        return Ok(resultado);
    }

    [HttpPost("registros-psc-paciente")]
    public async Task<IActionResult> ListarPscPaciente([FromBody] DTORclFiltro request)
    {
        var resultado = await _prescricaoService.ListarPscPacienteAsync(request);
        return Ok(resultado);
    }

    //---------------------------- HISTORICO

    [HttpGet("historico")]
    public async Task<IActionResult> GetHistorico([FromQuery] int pacReg)
    {
        var resultado = await _prescricaoService.ListarHistoricoAsync(pacReg);
        return Ok(resultado);
    }

    [HttpPost("prescricao-paciente")]
    public async Task<IActionResult> GetDetalhe([FromBody] DTOHistoricoPrescricao dto)
    {
        // Unlike the other actions, this one checks for a null body itself and answers 400. A null
        // service result becomes 404 instead of 204.
        if (dto == null)
            return BadRequest("Dados inválidos");

        var result = await _prescricaoService.BuscaPscByApmAsync(dto);

        if (result == null)
            return NotFound();

        return Ok(result);
    }

    [HttpGet("mevo-obter-request-inicial")]
    public async Task<IActionResult> MevoObterRequestInicial([FromQuery] int apmPacReg, [FromQuery] int psvCod)
    {
        var resultado = await _receitaMevoService.ObterDadosNovaReceitaAsync(apmPacReg, psvCod);
        if (resultado != null) { return Ok(resultado); }
        return NoContent();
    }

    [HttpPost("mevo-gravar-receita")]
    public async Task<IActionResult> MevoGravarReceita([FromBody] DTOReceitaMevoGravar receitaMevoGravar)
    {
        var resultado = await _receitaMevoService.GravarReceitaExternaAsync(receitaMevoGravar);
        if (resultado != null) { return Ok(resultado); }
        return NoContent();
    }

    [HttpGet("mevo-configuracao")]
    public async Task<IActionResult> MevoObterConfiguracao()
    {
        var resultado = await _receitaMevoService.ObterConfigMevoAsync();
        if (resultado != null) { return Ok(resultado); }
        return NoContent();
    }
}
