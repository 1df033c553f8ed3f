/*
 * Forwards a login and a function code from the query string to
 * ControleDeAcessoService.BuscarPermissaoAsync for authenticated callers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.ControleDeAcesso;
using Smart.Application.Services.Cadastros;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class ControleDeAcessoController : ControllerBase
{
    private readonly ControleDeAcessoService _controleAcessoService;

    public ControleDeAcessoController(ControleDeAcessoService controleAcessoService)
    {
        _controleAcessoService = controleAcessoService;
    }

    [HttpGet]
    public async Task<IActionResult> BuscarPermissaoAcesso([FromQuery] string login, [FromQuery] string fncCod)
    {
        var result = await _controleAcessoService.BuscarPermissaoAsync(login, fncCod);
        // The permission value is not inspected here. Any non-null result goes out as 200 and only
        // null becomes 204.
        if (result != null)
            return Ok(result);
        else
            return NoContent();
        
    }
    
  
}
