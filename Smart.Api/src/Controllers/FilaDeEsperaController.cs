/*
 * Serves the waiting-queue screens over FilaEsperaService. It offers lookups for the psv entries
 * and queue locations, the filtered queue listing, and the actions that call a patient or group,
 * start, edit and close an attendance, and add or transfer a patient. The controller keeps no
 * state of its own, and each endpoint forwards to the service and maps the result to a status.
 * Reads answer 204 when the service returns null. Several actions map an empty message, a true
 * flag or a non-null record to 200 and anything else to 400.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Api.Shared;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.Services.Atendimento;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class FilaDeEsperaController : ControllerBase
{
    private readonly FilaEsperaService _filaEsperaService;

    public FilaDeEsperaController(FilaEsperaService filaEsperaService)
    {
        _filaEsperaService = filaEsperaService;
    }

    [HttpGet("listar-psv")]
    public async Task<IActionResult> BuscarPsv([FromQuery] string busca)
    {
        var result = await _filaEsperaService.BuscaListaPsvAsync(busca);

        if (result is not null)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpGet("listar-local")]
    public async Task<IActionResult> BuscarLocalFila([FromQuery] string psvStr)
    {
        var result = await _filaEsperaService.BuscaLocalFilaAsync(psvStr);

        if (result is not null)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpGet]
    public async Task<IActionResult> BuscarFila([FromQuery] string psvCod, 
                                                [FromQuery] DateTime inicioPeriodo, 
                                                [FromQuery] DateTime fimPeriodo, 
                                                [FromQuery] string paciente, 
                                                [FromQuery] string setor, 
                                                [FromQuery] bool? ckPacienteAtendido, 
                                                [FromQuery] bool? ckIndividual, 
                                                [FromQuery] bool? ckEmGrupo)
    {
        DTOFilaDeEsperaFiltroFila fila = new DTOFilaDeEsperaFiltroFila();
        // psvCod arrives as a comma-separated list, so "3,7" becomes [3, 7]. A missing value or
        // any non-numeric piece throws here, before the service is called, instead of producing a
        // model-binding 400.
        fila.psvCod = psvCod.Split(",").Select(int.Parse).ToArray();
        fila.inicioPeriodo = inicioPeriodo;
        fila.fimPeriodo = fimPeriodo;
        fila.paciente = paciente;
        fila.setorCod = setor;
        // Omitted checkbox flags count as false, so a filter that is not sent is off.
        fila.ckPacientesAtendidos = ckPacienteAtendido ?? false;
        fila.ckIndividual = ckIndividual ?? false;
        fila.ckEmGrupo = ckEmGrupo ?? false;

        var result = await _filaEsperaService.BuscaFilaAsync(fila);

        if (result is not null)
        {
            return Ok(result);
        }

        return NoContent();
    }

    [HttpGet("chamar-paciente")]
    public async Task<IActionResult> ChamarPaciente([FromQuery] int pacReg, 
                                                    [FromQuery] DateTime dthrChegada, 
                                                    [FromQuery] DateTime? dthrIni, 
                                                    [FromQuery] DateTime? dthrFim, 
                                                    [FromQuery] string setor, 
                                                    [FromQuery] int psvCod, 
                                                    [FromQuery] string local,
                                                    [FromQuery] bool? chamarproximo,
                                                    [FromQuery] DateTime? dthrGrupo,
                                                    [FromQuery] string nomeGrupo)
    {

        // The success text depends only on whether a group time was sent: with dthrGrupo it reads
        // as a group call, otherwise as a patient call.
        var nomeMensagem = dthrGrupo.HasValue ? "Grupo" : "Paciente";

        // Missing start and end times are sent as DateTime.MinValue rather than null, while
        // chamarproximo and dthrGrupo stay nullable.
        var result = await _filaEsperaService.ChamarPacienteAsync(pacReg, dthrChegada, dthrIni ?? DateTime.MinValue, dthrFim ?? DateTime.MinValue, setor, psvCod, local,chamarproximo ,dthrGrupo, nomeGrupo);

        // The service signals success with an empty string. Any other text is an error message and
        // is returned in a 400 body.
        if (result == "")
        {
            return Ok(new { success = nomeMensagem + " chamado com sucesso." });
        }

        return BadRequest(new { error = result });
    }

    [HttpPut("iniciar-atendimento")]
    public async Task<IActionResult> IniciarAtendimento([FromBody] DTOFilaDeEsperaListaFila fila)
    {
        // The result is not checked; whatever the service returns goes back with 200.
        var result = await _filaEsperaService.IniciarAtendimento(fila);

        return Ok(result);
    }

    [HttpPost("editar-fila")]
    public async Task<IActionResult> GetRegistroFila([FromBody] DTOFilaDeEsperaListaFila fila)
    {
        var result = await _filaEsperaService.EditarFilaAsync(fila);

        if (result is not null)
        {
            return Ok(result);
        }

        // A null result from the edit becomes a 400 with no body.
        return BadRequest();
    }

    [HttpPost("encerrar-atendimento")]
    public async Task<IActionResult> EncerrarAtendimento([FromBody] DTOFilaDeEsperaListaFila fila)
    {
        var result = await _filaEsperaService.EncerrarAtendimentoAsync(fila);

        // A false result from the service becomes a 400 with no body.
        if (result)
        {
            return Ok(new { success = "Paciente chamado com sucesso." });
        }

        return BadRequest();
    }

    [HttpPost("adicionar-transferir")]
    public async Task<IActionResult> AdicionarTransferirPaciente([FromBody] DTOFilaDeEspera fila)
    {
        // The service call returns nothing to inspect, so the response is 200 unless the call
        // throws.
        await _filaEsperaService.AdicionarTransferirPacienteFilaAsync(fila);
        
        return Ok(new { success = "Salvo com sucesso." });
    }
}
