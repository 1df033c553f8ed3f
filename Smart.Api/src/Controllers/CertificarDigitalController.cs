/*
 * Exposes digital-certificate endpoints to authenticated callers and hands each request straight
 * to the injected CertificadoDigitalService. Token validation and signature checks return the
 * service result unchanged. Report signing first checks the psvCod and user pair with the service.
 * If that fails, it tries to authorize the supplied token, and it signs only when one of the two
 * checks succeeds.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.Services.Clinico;
using Smart.Application.DTO.RCL;
using System.Threading.Tasks;
using Smart.Application.DTO.Cdg;
using Smart.Application.Extensao;
using Smart.Application.DTO.Impressao;
using Smart.Application.DTO.Prestador;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class CertificarDigitalController : ControllerBase
{
    private readonly CertificadoDigitalService _certificadoDigitalService;

    public CertificarDigitalController(CertificadoDigitalService certificadoDigitalService)
    {
        _certificadoDigitalService = certificadoDigitalService;
    }

    [HttpPost("validar-token")]
    public async Task<IActionResult> ValidarToken([FromHeader] string usrLogin, [FromBody] DTOPrestador prestador)
    {
        var result = await _certificadoDigitalService.ValidarToken(prestador.PsvCod, usrLogin);
        return Ok(result);
    }

    [HttpPost("verificar-assinatura")]
    public async Task<IActionResult> VerificaAssinatura([FromBody] DTORegistroClinico registroClinico)
    {
        var result = await _certificadoDigitalService.VerificaCdg(registroClinico);
        return Ok(result);
    }

    [HttpPost("assinar-laudo")]
    public async Task<IActionResult> AssinarLaudo([FromQuery] string token, [FromQuery] int psvCod, [FromQuery] string usrLogin, [FromQuery] string rclTipo, [FromBody] DTOImpressao impressao)
    {
        // The stored check runs first. When it passes, AutorizarToken is never called and the
        // query token is forwarded to signing as received.
        var validarToken = await _certificadoDigitalService.ValidarToken(psvCod, usrLogin);
        DTOCdg? resultado = new DTOCdg();
        if (!validarToken)
        {
            var valida = await _certificadoDigitalService.AutorizarToken(token);
            if (valida)
            {
                resultado = await _certificadoDigitalService.AssinarDocumentoToken(impressao, "", usrLogin, token, psvCod, rclTipo);
            }
            else
            {
              // Both checks failed, so no signing is attempted.
              throw new SmartErrorException("Não foi possível autenticar com o token fornecido!");
            }
        }
        else
        {
            resultado = await _certificadoDigitalService.AssinarDocumentoToken(impressao, "", usrLogin, token, psvCod, rclTipo);
        }
        // Every path above either overwrites the placeholder from the declaration or throws. A 204
        // here therefore means the signing call itself returned null.
        if (resultado != null)
            return Ok(resultado);
        return NoContent();
    }
}
