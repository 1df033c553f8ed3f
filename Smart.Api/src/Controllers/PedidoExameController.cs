/*
 * Handles authenticated exam-order (PedidoExame) requests by delegating every action to
 * PedidoExameService. The actions create, search, cancel and link orders, list exams, remove
 * items, and build or fetch related RCL records. Query-based actions first assemble a
 * DTOPedidoExame, DTOExames or DTOItemExame from the query values, then await one service call.
 * Most actions return 200 for a non-null result and 204 otherwise. The three list searches test
 * Count instead, and ListarPexPaciente returns 200 unconditionally.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.RateLimiting;
using Smart.Application.DTO.Arquivos;
using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.Orcamento;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Services.Lab;

namespace Smart.Api.Controllers;
[Authorize]
[ApiController]
[Route("[controller]")]
public class PedidoExameController : ControllerBase
{
    private readonly PedidoExameService _pedidoExame;

    public PedidoExameController(PedidoExameService pedidoExame)
    {
        _pedidoExame = pedidoExame;
    }

    [HttpPost]
    public async Task<IActionResult> GravarPedidoDeExame([FromBody] DTOPedidoExame pedido)
    {
        var retorno = await _pedidoExame.GravarPedidoExameAsync(pedido);

        if (retorno is not null)
        {
            return Ok(retorno);
        }

        return NoContent();
    }

    /// <summary>
    /// pacReg, psvCod and the two range dates are non-nullable, so an omitted one binds to its
    /// type's default, 0 or DateTime.MinValue, rather than to null.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> BuscarPedidoDeExame([FromQuery] int pacReg,
        [FromQuery] DateTime datainicio,
        [FromQuery] DateTime datafim,
        [FromQuery] int psvCod,
        [FromQuery] DateTime? pexDthr,
        [FromQuery] string tipo)
    {
        // psvCod fills PexMed, and a missing pexDthr becomes DateTime.MinValue.
        var filtro = new DTOPedidoExame()
        {
            PexPac = pacReg,
            datainicio = datainicio,
            datafim = datafim,
            PexMed = psvCod,
            PexDthr = pexDthr ?? DateTime.MinValue
        };
        // tipo selects the PexPedMarc flag: PEM sets S and PEX sets N. Any other value, null
        // included, leaves the field as the DTO was constructed.
        if(tipo == "PEM")
        {
            filtro.PexPedMarc = "S";
        }else if(tipo == "PEX")
        {
            filtro.PexPedMarc = "N";
        }

        var retorno = await _pedidoExame.BuscarPedidoExameAsync(filtro);

        // An empty list yields 204 instead of 200 with an empty array.
        if (retorno.Count > 0)
        {
            return Ok(retorno);
        }

        return NoContent();
    }


    [HttpGet("exames")]
    public async Task<IActionResult> BuscarExames([FromQuery] int? exmCod,
        [FromQuery] string exmNome,
        [FromQuery] string smkTpCod,
        [FromQuery] string smkCod,
        [FromQuery] int? psvCod,
        [FromQuery] int? fdlId)
    {
        var filtro = new DTOExames()
        {
            ExmCod = exmCod ?? 0,
            ExmNome = exmNome,
            ExmSmkTipo = smkTpCod,
            ExmSmkCod = smkCod,
            psvCod = psvCod,
            FdlId = fdlId
        };

        var retorno = await _pedidoExame.BuscarExamesAsync(filtro);

        if (retorno.Count > 0)
        {
            return Ok(retorno);
        }

        return NoContent();
    }
    /// <summary>
    /// Builds the same filter as BuscarExames but without FdlId, and sends it to
    /// BuscarExamesMarcacaoAsync; an empty list also gives 204.
    /// </summary>
    [HttpGet("examesMarcacao")]
    public async Task<IActionResult> BuscarExamesMarcacao([FromQuery] int? exmCod,
        [FromQuery] string exmNome,
        [FromQuery] string smkTpCod,
        [FromQuery] string smkCod,
        [FromQuery] int? psvCod)
    {
        var filtro = new DTOExames()
        {
            ExmCod = exmCod ?? 0,
            ExmNome = exmNome,
            ExmSmkTipo = smkTpCod,
            ExmSmkCod = smkCod,
            psvCod = psvCod
        };

        var retorno = await _pedidoExame.BuscarExamesMarcacaoAsync(filtro);

        if (retorno.Count > 0)
        {
            return Ok(retorno);
        }

        return NoContent();
    }

    /// <summary>
    /// Only PexPac, PexDthr and PexDelMotivo are read from the body; every other DTOPedidoExame
    /// field is ignored by this action.
    /// </summary>
    [HttpPost("cancelarPedidoExame")]
    public async Task<IActionResult> cancelarExame([FromBody] DTOPedidoExame dtoPedidoExame)
    {
        var retorno = await _pedidoExame.CancelarPedidoExameAsync(dtoPedidoExame.PexPac,
            dtoPedidoExame.PexDthr,
            dtoPedidoExame.PexDelMotivo);

        if (retorno is not null)
        {
            return Ok(retorno);
        }

        return NoContent();
    }

    [HttpGet("pedidoPasta")]
    public async Task<IActionResult> BuscarTree()
    {
        var retorno = await _pedidoExame.GetTreeDataAsync();

        if (retorno is not null)
        {
            return Ok(retorno);
        }

        return NoContent();
    }

    [HttpGet("intervalo")]
    public async Task<IActionResult> BuscaIntervalo()
    {
        var buscaIntervalo = await _pedidoExame.BuscaIntervaloAsync();
        if (buscaIntervalo is not null)
        {
            return Ok(buscaIntervalo);
        }
        return NoContent();
    }

    [HttpPost("vincular-pex-orp")]
    public async Task<IActionResult> VincularPexOrp([FromBody] DTOPedidoExame pedido)
    {
        var retorno = await _pedidoExame.VincularPexOrpAsync(pedido);

        if (retorno is not null)
        {
            return Ok(retorno);
        }

        return NoContent();
    }

    /// <summary>
    /// The body is a JSON array, so several items can be passed to the service in one request.
    /// </summary>
    [HttpPost("removeritem")]
    public async Task<IActionResult> RemoverItemPex([FromBody] List<DTOItemExame> item)
    {
        var retorno = await _pedidoExame.RemoverItemPexAsync(item);

        if (retorno is not null)
        {
            return Ok(retorno);
        }

        return NoContent();
    }

    [HttpPost("gera-rcl-pex")]
    public async Task<IActionResult> GeraRclPedidoExame([FromBody] DTOPedidoExame item)
    {
        var retorno = await _pedidoExame.GeraRclPedidoExameAsync(item);

        if (retorno is not null)
        {
            return Ok(retorno);
        }

        return NoContent();
    }

    [HttpGet("busca-rcl-vinculado-exs")]
    public async Task<IActionResult> BuscaRclPex(
    [FromQuery] int exsPexPac,
    [FromQuery] string exsPexDthr,
    [FromQuery] int exsItemId)
    {
        // exsPexDthr arrives as text and is converted with DateTime.Parse under the server's
        // current culture. Text it cannot parse throws FormatException before any service call.
        DateTime convertDateTime = DateTime.Parse(exsPexDthr);

        // The parsed timestamp, the patient number and the item id are packed into a DTOItemExame
        // for BuscaRclPexAsync.
        DTOItemExame request = new()
        {
            ExsPexPac = exsPexPac,
            ExsPexDthr = convertDateTime,
            ExsItemId = exsItemId
        };

        var retorno = await _pedidoExame.BuscaRclPexAsync(request);

        if (retorno is not null)
        {
            return Ok(retorno);
        }

        return NoContent();
    }

    /// <summary>
    /// Unlike the other actions, this one returns 200 with whatever the service gives back, with no
    /// null or empty check.
    /// </summary>
    [HttpPost("registros-pex-paciente")]
    public async Task<IActionResult> ListarPexPaciente([FromBody] DTORclFiltro request)
    {
        var retorno = await _pedidoExame.ListarPexPacienteAsync(request);

        return Ok(retorno);
    }

}
