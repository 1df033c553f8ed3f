/*
 * Returns whatever LabApoioService.BuscarResultadoOsAsync finds for the request body on an
 * authenticated POST to Resultado. A SmartErrorException becomes a 400 carrying its message in a
 * BaseRet.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Laboratorio;
using Smart.Application.Extensao;
using Smart.Application.Services.SmartLabApoio;
using Smart.Domain.Entities.Api;

namespace SmartLabApoio.Api.Controllers;

[Route("[controller]")]
[ApiController]
[Authorize]
public class ResultadoController : ControllerBase
{
    private readonly LabApoioService _labApoioService;

    public ResultadoController(LabApoioService labApoioService)
    {
        _labApoioService = labApoioService;
    }

    [HttpPost]
    public async Task<IActionResult> ObterResultado([FromBody] DTOSolicitacaoResultadoRequest request)
    {
        // Unlike the import endpoint, a null request is not checked here and goes straight to the
        // service.
        try
        {
            var response = await _labApoioService.BuscarResultadoOsAsync(request);

            return Ok(response);
        }
        catch (SmartErrorException e)
        {
            return BadRequest(new BaseRet<string>(e.Message));
        }
    }
}
