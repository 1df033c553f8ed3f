/*
 * Exposes one authenticated GET that passes a formula string and a list of numbers to
 * DescritorService and returns the computed value with 200.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.Services.Cadastros;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class DescritorController : ControllerBase
{
    private readonly DescritorService _descritorService;

    public DescritorController(DescritorService descritorService)
    {
        _descritorService = descritorService;
    }


    /// <summary>
    /// args binds from repeated query keys, so ?args=1&amp;args=2.5 gives [1, 2.5].
    /// </summary>
    [HttpGet("formula")]
    public IActionResult formula([FromQuery] string formula, [FromQuery] double[] args)
    {
        var retorno = _descritorService.CalculaFormula(formula, args);
        return Ok(retorno);
    }
}
