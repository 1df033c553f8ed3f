/*
 * Exposes one authenticated GET that searches companies with outsourced services by a search text
 * and a requesting-sector value. Both are passed straight to EmpService, and its result is
 * returned with 200 whatever it contains.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Api.Shared;
using Smart.Application.Services.Cadastros;

namespace Smart.Api.Controllers;

[Authorize]
[Route("[controller]")]
[ApiController]
public class EmpresaController : ControllerBase
{
    private readonly EmpService _empService;

    public EmpresaController(EmpService empService)
    {
        _empService = empService;
    }


    [HttpGet("empresas-smk-terc")]
    public async Task<IActionResult> ListarEmpresasComServicoTercerizado([FromQuery] string busca, [FromQuery] string setorSolic)
    {
        var retorno = await _empService.BuscarEmpresaTercerizadaComServicoAsync(busca, setorSolic);
        return Ok(retorno);
    }
}
