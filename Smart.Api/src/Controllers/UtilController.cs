/*
 * Groups small utility endpoints: the unit's current time from FusoHorario, reason codes, print
 * configuration read and update for a user, and a system check. Most of them delegate to
 * RecepcaoService and map a null result to 204. The time and system-check routes always answer 200
 * with whatever comes back.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.ServiceUtil;
using Smart.Application.Services.Atendimento;

namespace Smart.Api.Controllers
{
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class UtilController : ControllerBase
    {
        private readonly RecepcaoService _recepcaoService;
        private readonly FusoHorario _fusoHorario;
        
        public UtilController(RecepcaoService recepcaoService, FusoHorario fusoHorario)
        {
            _recepcaoService = recepcaoService;
            _fusoHorario = fusoHorario;
        }

        [HttpGet("horarioUnidade")]
        public async Task<IActionResult> HorarioUnidade()
        {
            // No input is taken; the time comes entirely from FusoHorario.
            var data = await _fusoHorario.ObterHoraUnidade();
            return Ok(data);
        }

        [HttpGet("motivos")]
        public async Task<IActionResult> BuscaMotivos(
            [FromQuery] string? motTipo
            )
        {

            // motTipo is optional and passed through, null included.
            var motivos = await _recepcaoService.BuscaMotivosAsync(motTipo);

            if (motivos != null)
            {
                return Ok(motivos);
            }

            return NoContent();
        }

        [HttpGet("config-impressao")]
        public async Task<IActionResult> BuscaConfig(
            [FromQuery] string? usrLogin
            )
        {

            // The login used for the lookup comes from the query string.
            var config = await _recepcaoService.BuscaConfiguracaoAsync(usrLogin);

            if (config != null)
            {
                return Ok(config);
            }

            return NoContent();
        }

        [HttpPost("atualiza-config-impressao")]
        public async Task<IActionResult> AtualizaConfig(
            [FromBody] Smart.Application.DTO.Usuario.DTOConfigImpressao impressao
            )
        {

            // The service returns the resulting configuration; a null return yields 204 instead of
            // 200.
            var config = await _recepcaoService.AtualizaConfiguracaoAsync(impressao);

            if (config != null)
            {
                return Ok(config);
            }

            return NoContent();
        }

        [HttpGet("sistema-s")]
        public async Task<IActionResult> VerificaSistemaS()
        {

            var sistemaS = await _recepcaoService.VerificaSistemaSAsync();
            return Ok(sistemaS);
        }
    }
}
