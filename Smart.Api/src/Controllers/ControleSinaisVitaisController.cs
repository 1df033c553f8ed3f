/*
 * Exposes sinais vitais, balanço hídrico, procedimento invasivo and peso records, each keyed by
 * patient and usually by admission. Every action forwards its arguments to the single injected
 * ControleSinaisVitaisService. Most actions wrap the call in try/catch and turn any exception into
 * 400 carrying only the exception message. List queries map an empty result to 204. Writes that
 * return a boolean report false as 400 with a fixed text. The two procedimento invasivo writes and
 * the peso insert have no catch, so their exceptions propagate out of the action.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Bulario;
using Smart.Application.DTO.ControleSinaisVitais.Peso;
using Smart.Application.DTO.ControleSinaisVitais;
using Smart.Application.DTO.Paciente;
using Smart.Application.Services.Clinico;
using Smart.Domain.Entities;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class ControleSinaisVitaisController : ControllerBase
{
    private readonly ControleSinaisVitaisService _controleSinaisVitaisService;

    public ControleSinaisVitaisController(ControleSinaisVitaisService controleSinaisVitaisService)
    {
        _controleSinaisVitaisService = controleSinaisVitaisService;
    }

    [HttpGet]
    public async Task<IActionResult> BuscarSinaisVitais([FromQuery] DTOControleSinaisVitais ctl)
    {
        try
        {
            var result = await _controleSinaisVitaisService.BuscarSinaisVitais(ctl);
            if (result.Count > 0)
                return Ok(result);
            else
                return NoContent();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpGet("filtrar")]
    public async Task<IActionResult> BuscarRegistroFiltroSinaisVitais(int paciente, int internacao)
    {
        try
        {
            var result = await _controleSinaisVitaisService.BuscarSinaisVitaisHistorico(paciente, internacao);
            if (result.Count > 0)
                return Ok(result);
            else
                return NoContent();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpGet("registro")]
    public async Task<IActionResult> BuscarBalancoHidricoRegistro(int paciente, int internacao)
    {
        try
        {
            var result = await _controleSinaisVitaisService.BuscarBalancoHidricoRegistro(paciente, internacao);
            if (result.Count > 0)
                return Ok(result);
            else
                return NoContent();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpGet("tabela")]
    public async Task<IActionResult> BuscarBalancoHidricoTabela(int paciente, int internacao, DateTime dtIni, DateTime dtFin)
    {
        try
        {
            var result = await _controleSinaisVitaisService.BuscarBalancoHidricoTabela(paciente, internacao, dtIni, dtFin);
            if (result.Count > 0)
                return Ok(result);
            else
                return NoContent();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpGet("sinais-bh")]
    public async Task<IActionResult> BuscarBalancoHidricoSinaisBh(int paciente, int internacao, DateTime dtIni, DateTime dtFin)
    {
        try
        {
            var result = await _controleSinaisVitaisService.BuscarBalancoHidricoSinaisBh(paciente, internacao, dtIni, dtFin);
            if (result.Count > 0)
                return Ok(result);
            else
                return NoContent();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("gravar-bh")]
    public async Task<IActionResult> GravarBalancoHidrico([FromBody] DTOBalancoHidricoRegistro dto)
    {
        try
        {
            // A false return becomes 400 with a fixed text. This is a separate case from the catch
            // below, which returns the exception message instead.
            var resultado = await _controleSinaisVitaisService.GravarBalancoHidrico(dto);
            if (!resultado)
                return BadRequest("Erro ao gravar balanço hídrico.");

            return Ok();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
        
    }

    [HttpPost("atualizar-bh")]
    public async Task<IActionResult> AtualizarBalancoHidrico([FromBody] DTOBalancoHidricoRegistro dto)
    {
        try
        {
            var resultado = await _controleSinaisVitaisService.AtualizarBalancoHidrico(dto);
            if (!resultado)
                return BadRequest("Erro ao atualizar balanço hídrico.");

            return Ok();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("incluir-ctl")]
    public async Task<IActionResult> IncluirControle([FromBody] DTOControleSinaisVitais model)
    {
        // A null model gets a plain-text 400 here. AtualizarControle answers the same case with an
        // object holding Success and Message, so clients see two shapes.
        if (model == null)
            return BadRequest("Objeto inválido.");

        try
        {
            await _controleSinaisVitaisService.InserirCtlAsync(model);

            // Success is hard-coded to true. Reaching this line only means InserirCtlAsync
            // completed without throwing.
            var response = new { Success = true, Message = "Controle de sinais vitais incluído com sucesso." };
            return Ok(response);
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("atualizar-ctl")]
    public async Task<IActionResult> AtualizarControle([FromBody] DTOControleSinaisVitais model)
    {
        if (model == null)
            return BadRequest(new { Success = false, Message = "Objeto inválido." });

        try
        {
            // This is the AtualizarAsync overload taking DTOControleSinaisVitais and returns no
            // status, so completing without an exception is the only success signal.
            await _controleSinaisVitaisService.AtualizarAsync(model);
            return Ok();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("excluir-ctl")]
    public async Task<IActionResult> ExcluirControle([FromQuery] int pac, [FromQuery] short hsp, [FromQuery] DateTime dthr, [FromQuery] string justificativa)
    {
        try
        {
            await _controleSinaisVitaisService.ExcluirAsync(pac, hsp, dthr, justificativa);
            return Ok();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("delete-bh")]
    public async Task<IActionResult> DeletarBalancoHidrico([FromBody] DTOBalancoHidricoRegistro dto)
    {
        try
        {
            // Only Pac, Hsp, Liq and Dthr are taken from the body, and any other fields of the DTO
            // are not used for deletion.
            var resultado = await _controleSinaisVitaisService.DeletarBalancoHidrico(dto.Pac, dto.Hsp, dto.Liq, dto.Dthr);
            if (!resultado)
                return BadRequest("Erro ao deletar balanço hídrico.");

            return Ok();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("fechar-balanco")]
    public async Task<IActionResult> FecharBalanco([FromBody] DTOBalancoHidricoRegistro request)
    {
        try
        {
            // Closing passes Pac, Hsp, Dthr, Liq and the acting Usuario, and a false return
            // becomes 400.
            var saida = await _controleSinaisVitaisService.FecharBalancoAsync(
                request.Pac, request.Hsp, request.Dthr, request.Liq, request.Usuario);

            if (!saida)
                return BadRequest("Não foi possível realizar o fechamento.");

            return Ok();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("reabrir-balanco")]
    public async Task<IActionResult> ReabrirBalanco([FromBody] DTOBalancoHidricoRegistro request)
    {
        try
        {
            // Reopening passes Obs instead of Liq and returns a row count. A count of 0 maps to
            // 404, and any other count, including more than one, maps to 200.
            var linhas = await _controleSinaisVitaisService.ReabrirBalancoAsync(
                request.Pac, request.Hsp, request.Dthr, request.Usuario, request.Obs);

            if (linhas == 0)
                return NotFound("Fechamento não encontrado.");

            return Ok();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("incluir-proc-invasivos")]
    public async Task<IActionResult> IncluirProcInvasivo([FromBody] DTOProcInvasivo dto)
    {
        // There is no try/catch here or in the next action, so service exceptions are not turned
        // into the 400-with-message responses used elsewhere.
        var result = await _controleSinaisVitaisService.IncluirPitAsync(dto);
        return Ok(result);
    }

    [HttpPost("atualizar-proc-invasivos")]
    public async Task<IActionResult> Atualizar([FromBody] DTOProcInvasivo dto)
    {
        // Overload resolution picks the AtualizarAsync taking DTOProcInvasivo, which differs from
        // the one AtualizarControle calls.
        await _controleSinaisVitaisService.AtualizarAsync(dto);
        return Ok();
    }

    [HttpGet("proc-invasivo")]
    public async Task<IActionResult> BuscarProcInvasivo(int paciente, int internacao)
    {
        try
        {
            var result = await _controleSinaisVitaisService.BuscarProcInvasivo(paciente, internacao);
            if (result.Count > 0)
                return Ok(result);
            else
                return NoContent();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpGet("peso")]
    public async Task<IActionResult> BuscarPeso(int paciente)
    {
        try
        {
            var result = await _controleSinaisVitaisService.BuscarPeso(paciente);
            // Count is read without a null check, and an empty list gives 204.
            return result.Count > 0 ? Ok(result) : NoContent();
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPost("peso")]
    public async Task<IActionResult> GravarPeso([FromBody] DTOControlePeso peso)
    {
        // There is no try/catch here. A null result maps to 204 rather than to an error status.
        var result = await _controleSinaisVitaisService.GravarSinaisVitaisPeso(peso);
        return result != null ? Ok(result) : NoContent();
    }

    /// <summary>
    /// paciente and id come from the route template and are used together for the GET, PUT and
    /// DELETE on a single peso entry.
    /// </summary>
    [HttpGet("peso/{paciente}/{id}")]
    public async Task<IActionResult> BuscarPesoPorId(int paciente, int id)
    {
        try
        {
            var result = await _controleSinaisVitaisService.BuscarPesoPorId(paciente, id);
            if (result == null)
                return NotFound($"Peso com paciente {paciente} e ID {id} não encontrado.");
            return Ok(result);
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpPut("peso/{paciente}/{id}")]
    public async Task<IActionResult> AtualizarPeso(int paciente, int id, [FromBody] DTOControlePeso peso)
    {
        try
        {
            // The body's own identifiers are not compared with the route values; the service
            // receives the DTO and the route pair separately. A null return becomes 404.
            var resultado = await _controleSinaisVitaisService.AtualizarSinaisVitaisPeso(peso, paciente, id);
            if (resultado == null)
                return NotFound($"Peso com paciente {paciente} e ID {id} não encontrado.");
            return Ok(resultado);
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    [HttpDelete("peso/{paciente}/{id}")]
    public async Task<IActionResult> DeletarPeso(int paciente, int id)
    {
        try
        {
            // A false return is reported as 404 with the same not-found text used by the lookup.
            var resultado = await _controleSinaisVitaisService.DeletarSinaisVitaisPeso(paciente, id);
            if (resultado)
                return Ok(new { Message = "Peso deletado com sucesso." });
            else
                return NotFound($"Peso com paciente {paciente} e ID {id} não encontrado.");
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }
}
