/*
 * Serves prestador lookups, the favourite exams list and a pending-items query. Each action passes
 * its query or body values to PrestadorServicoService and shapes the reply. List lookups answer
 * 204 when the service returns an empty list.
 */
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.Prescricao;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Services.Cadastros;

namespace Smart.Api.Controllers;
[Microsoft.AspNetCore.Authorization.Authorize]
[Route("[controller]")]
[ApiController]
public class PrestadorServicoController : Controller
{
    private readonly PrestadorServicoService _prestadorServicoService;

    public PrestadorServicoController(PrestadorServicoService prestadorServicoService)
    {
        this._prestadorServicoService = prestadorServicoService;
    }

    [HttpGet]
    public async Task<IActionResult> BuscarPrestador([FromQuery] int? psvCod, [FromQuery] string psvNome)
    {

        // A missing psvCod becomes 0 before the call, so when only a name is given the service
        // sees 0 rather than null. psvNome passes as bound and may be null.
        var resultado = await this._prestadorServicoService.BuscarPrestadorAsync(new DTOPrestador() {  PsvCod  = psvCod ?? 0, PsvNome = psvNome});

        return resultado.Count > 0 ? this.Ok(resultado) : NoContent();
    }
    [HttpGet("exames-favoritos")]
    public async Task<IActionResult> BuscarExamesFavoritos()
    {

        var resultado = await this._prestadorServicoService.BuscarExamesFavoritosAsync();

        return resultado.Count > 0 ? this.Ok(resultado) : NoContent();
    }

    [HttpPost("exames-favoritos")]
    public async Task<IActionResult> SalvarExamesFavoritos([FromBody]DTOExames exame)
    {
        await this._prestadorServicoService.SalvarExamesFavoritoAsync(exame);

        return this.Ok();
    }

    [HttpGet("minhas-pendencias")]
    public async Task<IActionResult> BuscarPendenciasPrestador([FromQuery] int? pacReg, [FromQuery] int? psvCod, 
        [FromQuery] string rclAss, [FromQuery] string smkCod, [FromQuery] string dataInicial, [FromQuery] string dataFinal, [FromQuery]string rclStatus)
    {

        // A missing pacReg or psvCod is sent as 0. The date range and the other filters go through
        // as raw strings for the service to handle, and the result is returned with 200 even when
        // it is empty.
        var resultado = await this._prestadorServicoService.BuscarPendenciasPrestadorAsync(pacReg ?? 0, psvCod ?? 0, rclAss, smkCod, dataInicial, dataFinal, rclStatus);

        return this.Ok(resultado);
    }
}
