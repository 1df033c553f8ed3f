/*
 * Stores, reads and inactivates colour-customization JSON, and lists setores, through
 * CustomizacaoService for authenticated callers. The two writes turn the service's boolean into
 * either 200 or 400, each with a fixed text wrapped in a message object. The reads return whatever
 * the service yields, always with 200.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Customizacao;
using Smart.Application.DTO.Setor;
using Smart.Application.Services.Cadastros;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]


public class CustomizacaoController : ControllerBase
{
    private readonly CustomizacaoService _customizacaoService;

    public CustomizacaoController(CustomizacaoService customizacaoService)
    {
        _customizacaoService = customizacaoService;
    }

    [HttpPost("gravar-cores")]
    public async Task<IActionResult> GravarCustomizarCores([FromBody] DTOCustomizacao dtoCustomizacao)
    {
        // The service receives the body DTO whole, and only its boolean outcome decides the
        // status.
        var resultado = await _customizacaoService.GravarJsonCustomizacaoCorAsync(dtoCustomizacao);
        string msg = string.Empty;

        if (resultado)
        {
            msg = "Dados de customização gravados com sucesso.";
            return Ok(new { message = msg }); 
        }
        else
        {
            msg = "Erro ao gravar os dados de customização.";
            return BadRequest(new { message = msg }); 
        }
    }

    [HttpGet("consultar-cores")]
    public async Task<IActionResult> ConsultarCustomizarCores(string str)
    {
        // str has no binding attribute. As a simple type it is read from the query string, and the
        // same applies to the other actions taking str.
        var resultado = await _customizacaoService.BuscarJsonCustomizacaoCorAsync(str);
        return Ok(resultado);
    }

    [HttpGet("consultar-setores")]
    public async Task<IActionResult> ConsultarSetores()
    {
        // This action shares BuscarSetoresAsync with the filtered route below. The two
        // ConsultarSetores overloads are told apart by their route templates, not by how they are
        // called.
        var resultado = await _customizacaoService.BuscarSetoresAsync("");
        return Ok(resultado);
    }

    [HttpGet("consultar-setores-filtrado")]
    public async Task<IActionResult> ConsultarSetores(string str)
    {
        var resultado = await _customizacaoService.BuscarSetoresAsync(str);
        return Ok(resultado);
    }

    [HttpPatch("inativar")]
    public async Task<IActionResult> InativarCustomizarCores(string str)
    {
        // This PATCH has no body, so str from the query string is its only input.
        var resultado = await _customizacaoService.InativarCustomizacaoCorAsync(str);
        string msg = string.Empty;

        if (resultado)
        {
            msg = "Customização inativada com sucesso.";
            return Ok(new { message = msg });
        }
        else
        {
            msg = "Erro ao inativar customização.";
            return BadRequest(new { message = msg });
        }
    }

}
