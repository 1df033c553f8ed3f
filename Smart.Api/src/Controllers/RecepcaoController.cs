/*
 * Returns recepcao records through RecepcaoService. Callers either filter by setor code, setor
 * name and a free-text term, or look records up by user login, and an empty list answers 204 No
 * Content.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.Recepcao;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Operacional;
using System;
using System.Threading.Tasks;

namespace Smart.Api.Controllers;
[Authorize]
[Route("[controller]")]
[ApiController]
public class RecepcaoController : ControllerBase
{
    private readonly RecepcaoService _recepcaoService;

    public RecepcaoController(RecepcaoService recepcaoService)
    {
        _recepcaoService = recepcaoService;
    }

    [HttpGet]
    public async Task<IActionResult> BuscarRecepcao([FromQuery] string? setorCod, [FromQuery] string? setorNome, [FromQuery] string? busca)
    {
        // A null busca becomes an empty string before the call. The setor code and name are
        // wrapped into a DTORecepcao and may stay null.
        var resultado = await _recepcaoService.BuscarRecepcaoAsync(new DTORecepcao() { StrCod = setorCod, StrNome = setorNome },busca ?? "");

        return resultado.Count > 0 ? Ok(resultado) : NoContent();
    }

    [HttpGet("recepcao-usuario")]
    public async Task<IActionResult> RecepcaoPorUsuario([FromQuery] string login)
    {
        var resultado = await _recepcaoService.BuscarRecepcaoPorUsuarioAsync(login);

        return resultado.Count > 0 ? Ok(resultado) : NoContent();
    }
}
