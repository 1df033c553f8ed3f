/*
 * Takes a batch of requisitions posted by an authenticated caller to LabApoio/importar-requisicao
 * and passes it to LabApoioService.ProcessarAsync. The service's result comes back as 200, and a
 * SmartErrorException comes back as 400 with its message wrapped in BaseRet.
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
public class LabApoioController : ControllerBase
{
    private readonly LabApoioService _labApoioService;

    public LabApoioController(LabApoioService labApoioService)
    {
        _labApoioService = labApoioService;
    }

    [HttpPost("importar-requisicao")]
    public async Task<IActionResult> ImportarRequisicoes([FromBody] DTOSolicitacoesRequest request)
    {
        // Guard against a null body so the service never receives null.
        if (request == null)
        {
            return BadRequest("Dados não informados");
        }
        try
        {
            var importarRequisicoes = await _labApoioService.ProcessarAsync(request);

            return Ok(importarRequisicoes);
        }
        catch (SmartErrorException e)
        {
            return BadRequest(new BaseRet<string>(e.Message));
        }
    }
}
