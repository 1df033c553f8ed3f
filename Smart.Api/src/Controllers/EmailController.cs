/*
 * Exposes one authenticated POST that sends an e-mail built from a print request. The body carries
 * the print DTO, and the patient, the recipient addresses and an optional image code come from the
 * query string. The service result always goes back with 200.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Impressao;
using Smart.Application.Services.Operacional;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class EmailController : ControllerBase
{
    private readonly EmailService _emailService;

    public EmailController(EmailService emailService)
    {
        _emailService = emailService;
    }

    [HttpPost]
    public async Task<IActionResult> EnviarEmail([FromBody] DTOImpressao impressao, [FromQuery] int paciente, [FromQuery] string[] email, [FromQuery] int? imgCod)
    {
        var retorno = await _emailService.EnviarEmailAsync(impressao, paciente, email, imgCod);
        return Ok(retorno);
    }
}
