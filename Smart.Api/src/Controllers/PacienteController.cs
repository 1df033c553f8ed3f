/*
 * Serves authenticated patient lookups: a filtered search, the patient's image and the current
 * sector come from PacienteService, and allergy and diagnosis lists come from AlergiaService. Each
 * action makes one service call and answers 204 No Content when there is nothing to return, so an
 * empty result never reaches the client as 404.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.RateLimiting;
using Smart.Application.DTO.Clinico;
using Smart.Application.DTO.Paciente;
using Smart.Application.Interfaces;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Clinico;

namespace Smart.Api.Controllers;

[Authorize]
[ApiController]
[Route("[controller]")]
public class PacienteController : ControllerBase
{
    private readonly PacienteService _paciente;
    private readonly IRequestContext _requestContext;
    private readonly AlergiaService _alergiaService;

    public PacienteController(PacienteService paciente,
        IRequestContext requestContext,
        AlergiaService alergiaService)
    {
        _paciente = paciente;
        _requestContext = requestContext;
        _alergiaService = alergiaService;
    }
    /// <summary>
    /// The search uses POST so that DTOPacienteFiltro travels as a JSON body instead of query
    /// values; a null result gives 204.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Buscar([FromBody] DTOPacienteFiltro dtoPaciente)
    {
        var retorno = await _paciente.BuscaComCacheAsync(dtoPaciente);


        if (retorno is not null)
        {

            return Ok(retorno);
        }

        return NoContent();

    }

    [HttpGet("imagem")]
    public async Task<IActionResult> BuscarImagem([FromQuery] int registro)
    {
        var retorno = await _paciente.BuscaImagemAsync(registro);

        if (retorno is not null)
        {
            return Ok(retorno);
        }

        return NoContent();

    }

    /// <summary>
    /// The sector is wrapped as an object with a setorAtual field, so the body is never a bare
    /// value.
    /// </summary>
    [HttpGet("setor-atual")]
    public async Task<IActionResult> BuscaSetorAtual([FromQuery] int? registro)
    {
        var retorno = await _paciente.BuscaSetorAtualAsync(registro.Value);

        if (retorno is not null)
        {
            return Ok(new
            {
                setorAtual = retorno
            });
        }

        return NoContent();

    }


    /// <summary>
    /// Both a null and an empty list give 204, so a 200 response always carries at least one
    /// allergy.
    /// </summary>
    [HttpGet("alergias")]
    public async Task<IActionResult> BuscarAlergias([FromQuery] int pacReg)
    {
        var alergia = await _alergiaService.ObterAlergiasDetalhadasAsync(pacReg);

        if (alergia is not null && alergia.Count > 0)
        {
            return Ok(alergia);
        }

        return NoContent();
    }

    /// <summary>
    /// The same rule as the allergy lookup: null or empty gives 204.
    /// </summary>
    [HttpGet("diagnostico")]
    public async Task<IActionResult> BuscarDiagnosticos([FromQuery] int pacReg)
    {
        var diagnostico = await _alergiaService.ObterDiagnosticosDetalhadosAsync(pacReg);

        if (diagnostico is not null && diagnostico.Count > 0)
        {
            return Ok(diagnostico);
        }

        return NoContent();
    }
}
