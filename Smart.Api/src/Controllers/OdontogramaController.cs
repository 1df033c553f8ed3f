/*
 * Exposes the odontogram HTTP endpoints under the route prefix "Odontograma" and hands each
 * request to one injected OdontogramaService. Every action reads query or body values, awaits a
 * single service method (or one per list item) and turns the result into an HTTP response. Most
 * actions treat a null result as 400 and anything else as 200 with the result as the body. The
 * exceptions are the historico list, which gives 204 when empty, plan deletion, which uses a
 * boolean, and a few writes that always return 200. The controller holds no state besides the
 * service reference, so calls can come in any order.
 */
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Api.Shared.Annotation;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.Services.Clinico;


namespace Smart.Api.Controllers;

/// <summary>
/// With the "[controller]" token the base route is "Odontograma", so this class serves paths such
/// as "Odontograma/dente". ApiController answers requests whose model validation fails with 400
/// before any action runs.
/// </summary>
[Authorize]
[ApiController]
[Route("[controller]")]
public class OdontogramaController : ControllerBase
{
    /// <summary>
    /// This is the only dependency and is shared by all actions. Each action's behavior beyond
    /// mapping the HTTP status lives in this service.
    /// </summary>
    private readonly OdontogramaService _odontogramaService;

    /// <summary>
    /// The service comes from dependency injection, so its lifetime is set where it is registered,
    /// not here.
    /// </summary>
    public OdontogramaController(OdontogramaService odontogramaService)
    {
        _odontogramaService = odontogramaService;
    }

    /// <summary>
    /// Every action carries this same access-function attribute with "PEPSMART". Changing the
    /// required function means editing each action.
    /// </summary>
    [FuncaoDeAcesso("PEPSMART")]
    [HttpPost]
    public async Task<IActionResult> Gravar([FromBody] DTOOdontogramaGravar odonto)
    {
        var resultado = await _odontogramaService.GravarAsync(odonto);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("tratamentoAmb")]
    public async Task<IActionResult> BuscarTamAberto([FromQuery] int paciente)
    {
        // The paciente value must be in the query string. If it is absent, model binding leaves
        // the int at its default of 0 and that 0 reaches the service.
        var resultado = await _odontogramaService.BuscarTamAsync(paciente);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet]
    public async Task<IActionResult> BuscarOdontogramaCompleto([FromQuery] int odontoCod)
    {
        // Served at the bare base route with GET, so "Odontograma?odontoCod=5" reaches this
        // action. The other GET actions each add a sub-path.
        var resultado = await _odontogramaService.BuscarAsync(odontoCod);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }


    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("odontograma")]
    public async Task<IActionResult> BuscarOdontogramaCabecalho([FromQuery] int odontoCod)
    {
        var resultado = await _odontogramaService.BuscarCabecalhoOdontogramaAsync(odontoCod);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("dente")]
    public async Task<IActionResult> BuscarOdontogramaDentes([FromQuery] int odontoCod, [FromQuery] int? denteCod)
    {
        // denteCod is nullable, so an omitted query value reaches the service as null rather than
        // 0.
        var resultado = await _odontogramaService.BuscarDentesAsync(odontoCod, denteCod);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("dentes-padrao")]
    public async Task<IActionResult> BuscarDentesPadrao()
    {
        var resultado = await _odontogramaService.BuscarDentesPadraoAsync();
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    //ODONTOGRAMA ODONTO HISTORICO DENTE

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("historico-dente")]
    public async Task<IActionResult> BuscarHistoricoDentes([FromQuery] int odontoCod)
    {
        var resultado = await _odontogramaService.BuscarHistoricoDentesAsync(odontoCod);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("historico-dente")]
    public async Task<IActionResult> GravarHistoricoDentes([FromQuery] int odontoCod, [FromBody] List<DTOOdontoDenteBusca> historicos)
    {
        // The odontogram code comes from the query string and the list of entries from the JSON
        // body. Both go to the service in one call, so the whole list is handled by a single
        // service invocation.
        var resultado = await _odontogramaService.GravarHistoricoDentesAsync(odontoCod, historicos);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("raiz")]
    public async Task<IActionResult> BuscarOdontogramaRaiz([FromQuery] int odontoCod, [FromQuery] int? raizSu)
    {
        // raizSu is optional and is passed on as null when missing.
        var resultado = await _odontogramaService.BuscarRaizesAsync(odontoCod, raizSu);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("arcada")]
    public async Task<IActionResult> BuscarOdontogramaArcada([FromQuery] int odontoCod)
    {
        var resultado = await _odontogramaService.BuscarArcadasAsync(odontoCod);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("hemiarco")]
    public async Task<IActionResult> BuscarOdontogramaHemiarco([FromQuery] int odontoCod)
    {
        var resultado = await _odontogramaService.BuscarHemiarcosAsync(odontoCod);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("sextante")]
    public async Task<IActionResult> BuscarOdontogramaSextante([FromQuery] int odontoCod)
    {
        var resultado = await _odontogramaService.BuscarSextantesAsync(odontoCod);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("quadrolateraldente")]
    public async Task<IActionResult> BuscarImagensQuadroLateralDeente([FromQuery] int odontoCod,[FromQuery] bool? deciduo)
    {
        // One service method serves both side panels and tells them apart by the literal string.
        // Here it gets "Dentes" plus the caller's deciduo flag, which may be null. The arcada
        // endpoint below sends "Arcada" with a fixed false.
        var resultado = await _odontogramaService.BuscarDadosQuadroLateralAsync(odontoCod,"Dentes",deciduo);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("quadrolateralarcada")]
    public async Task<IActionResult> BuscarImagensQuadroLateralArcada([FromQuery] int odontoCod)
    {
        // The deciduo argument is always false for the arcada panel, whatever the request
        // contains.
        var resultado = await _odontogramaService.BuscarDadosQuadroLateralAsync(odontoCod,"Arcada",false);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpPut]
    public async Task<IActionResult> Atualizar([FromBody] DTOOdontogramaGravar odonto)
    {
        var resultado = await _odontogramaService.AtualizarAsync(odonto);
        if (resultado == null)
        {
            return BadRequest();
        }

        return Ok(resultado);
    }

    //ODONTOGRAMA DENTE

    [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("dente")]
    public async Task<IActionResult> GravarInfoDente([FromBody] List<DTOOdontoDente> dentes)
    {
        // Collects the saved results so that a fully successful batch returns them in the same
        // order as the input.
        var resultados = new List<DTOOdontoDente>();
        // Items are saved one at a time. Each await finishes before the next item starts, so there
        // is no parallel access to the service.
        foreach (var item in dentes)
        {
            var resultado = await _odontogramaService.GravarInfoDenteAsync(item);

            if (resultado != null)
            {
                resultados.Add(resultado);
            }
            else
            {
                // Stops at the first item that returns null. Items before it were already passed
                // to the service and are not rolled back here. For example, with three teeth where
                // the second fails, the response is 400 naming the second DenteCod. An empty list
                // skips the loop and returns 200 with an empty array.
                return BadRequest(new { info = $"Falha gravar informação no dente {item.DenteCod}" });
            }
        }

        return Ok(resultados);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("deciduo-permanente")]
    public async Task<IActionResult> GravarDentePermanente([FromBody] DTOOdontoDenteDeciduoPermanente dente)
    {
        // There is no null check here: the result goes straight to Ok, so this endpoint never
        // answers 400 from the service result.
        var resultado = await _odontogramaService.GravarDeciduoPermanenteAsync(dente);
        return Ok(resultado);
    }

    //ODONTO GRUPO PROC E ODONTO PROC

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("gruposprocedimentos")]
    public async Task<IActionResult> BuscarGruposDeProcedimentos([FromQuery] int? denteCod, [FromQuery] int? arcadaCod,[FromQuery] int? hemiarcoCod, [FromQuery] int? sextanteCod, [FromQuery] bool? outros, [FromQuery] int? pacReg)
    {
        // All six filters are optional and are forwarded in the order the service expects.
        var resultado = await _odontogramaService.BuscarGrupoProdimentosAsync(denteCod,arcadaCod,hemiarcoCod,sextanteCod,outros, pacReg);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("local")]
    public async Task<IActionResult> BuscarLocal()
    {
        var resultado = await _odontogramaService.BuscarLocalAsync();
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }


    

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("procedimentos")]
    public async Task<IActionResult> BuscarProcedimentos([FromQuery] int grupoId, [FromQuery] int? denteCod, [FromQuery] int? arcadaCod, [FromQuery] int? hemiarcoCod, [FromQuery] int? sextanteCod, [FromQuery] bool? outros, [FromQuery] int? psvCod )
    {
        // grupoId is a plain int, so it is 0 when missing. The nullable filters and psvCod reach
        // the service as null when absent.
        var resultado = await _odontogramaService.BuscarProcedimentoAsync(grupoId,denteCod,arcadaCod,hemiarcoCod,sextanteCod,outros,psvCod);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    //ODONTO PLANO

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("plano")]
    public async Task<IActionResult> BuscarPlano([FromQuery] int? planoCod, [FromQuery] int? denteCod, [FromQuery] int? odontoCod, 
    [FromQuery] int? odontoRaizCod, [FromQuery] int? odontoArcadaCod, [FromQuery] int? odontoHemiarcoCod, [FromQuery] int? odontogramaCod )
    {
 
        // The arguments are reordered for the service: odontogramaCod goes first, followed by
        // planoCod, denteCod, the root, arcada and hemiarco codes. The last three arguments are
        // always null from this endpoint.
        var resultado = await _odontogramaService.BuscarPlanoAsync(odontogramaCod,planoCod,denteCod,odontoRaizCod,odontoArcadaCod,odontoHemiarcoCod, null, null, null);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("plano")]
    public async Task<IActionResult> GravarPlano([FromBody] List<DTOOdontoPlano> planos)
    {
        // Follows the same sequential stop-at-first-failure pattern as the tooth batch above. Here
        // the error message names the failing plan's SmkRot.
        var resultados = new List<DTOOdontoPlano>();
        foreach (var item in planos)
        {
            var resultado = await _odontogramaService.GravarPlanoAsync(item);

            if (resultado != null)
            {
                resultados.Add(resultado);
            }
            else
            {
                return BadRequest(new { info = $"Falha ao adicionar plano {item.SmkRot}" });
            }
        }

        return Ok(resultados);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("plano/deletar")]
    public async Task<IActionResult> DeletarPlano([FromBody] int planoCod)
    {
        // The body is a bare JSON number such as 42, not an object. Deletion is exposed as a POST
        // on "plano/deletar".
        var resultado = await _odontogramaService.DeletarPlanoAsync(planoCod);

        // The service returns a boolean: false gives 400 and true gives 200 with no body.
        if (!resultado)
        {
            return BadRequest();
        }
        else
        {
            return Ok();
        }

    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("executarplano")]
    public async Task<IActionResult> ExecutarPlano([FromBody] DTOOdontoPlano plano)
    {
        // A null result gives 400 with a fixed info message. Otherwise the executed plan data
        // returned by the service is sent back.
        var resultado = await _odontogramaService.ExecutarPlanoAsync(plano);

        if (resultado == null)
        {
            return BadRequest(new { info = $"Falha ao executar plano." });
        }
        else
        {
            return Ok(resultado);
        }

    }


      [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("sincronizar-sigop")]
    public async Task<IActionResult> SincronizarPlano([FromBody] DTORclPkRequest planoRcl)
    {
        // Takes the plan's key request from the body and returns the service's result. A null
        // result gives 400 with an info message.
        var resultado = await _odontogramaService.SincronizarPlanoSigopAsync(planoRcl);

        if (resultado == null)
        {
            return BadRequest(new { info = $"Falha ao sincronizar plano." });
        }
        else
        {
            return Ok(resultado);
        }

    }


    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("historico")]
    public async Task<IActionResult> BuscarHistoricoAtendimento([FromQuery] int pacReg, [FromQuery] DateTime? dataInicio, [FromQuery] DateTime? dataFim)
    {

        // Both dates are optional and bind as null when omitted. The returned collection is read
        // through Count without a null check.
        var historicos = await _odontogramaService.BuscarHistoricoAtendimentoAsync(pacReg, dataInicio, dataFim);

        // This is the only action that uses 204. An empty history gives no body, and any items
        // give 200 with the list.
        if (historicos.Count == 0)
        {
            return NoContent(); // 204 se não há resultados
        }

        return Ok(historicos); // 200 OK com a lista
    }


    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("situacao")]
    public async Task<IActionResult> BuscarSituacaoOdontograma([FromQuery] string tipo)
    {
        // tipo is passed to the service as received, including null when the query string omits
        // it.
        var resultado = await _odontogramaService.BuscarSituacaoOdontogramaAsync(tipo);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }

    [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("favoritos")]
    public async Task<IActionResult> BuscarProcedimentosFavoritos([FromQuery] int grupoId, [FromQuery] int? denteCod, [FromQuery] int? arcadaCod, [FromQuery] int? hemiarcoCod, [FromQuery] int? sextanteCod, [FromQuery] bool? outros, [FromQuery] int? psvCod )
    {
        // Goes to the favorites variant of the procedure search with the same grupoId and location
        // filters as the procedimentos endpoint.
        var resultado = await _odontogramaService.BuscarProcedimentoFavoritosAsync(grupoId,denteCod,arcadaCod,hemiarcoCod,sextanteCod,outros);
        if (resultado == null)
        {
            return BadRequest();
        }
        return Ok(resultado);
    }


       [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("favoritos")]
    public async Task<IActionResult> GravarProcedimentosFavoritos([FromBody] DTOSmkPsvFav smk)
    {
        // The result goes to Ok without a check, so this endpoint answers 200 whatever the service
        // returns.
        var resultado = await _odontogramaService.GravarProcedimentoFavoritosAsync(smk);
       
        return Ok(resultado);
    }



     [FuncaoDeAcesso("PEPSMART")]
    [HttpPost("verifica-planos")]
    public async Task<IActionResult> VerificaPlanos([FromBody] DTOOdontoPlano[] planos)
    {
        // Takes the plans as an array and passes all of them to the service at once. Unlike the
        // plan save loop, the result is returned as is with 200.
        var resultado = await _odontogramaService.VerificaPlanosAsync(planos);
        return Ok(resultado);
    }

     [FuncaoDeAcesso("PEPSMART")]
    [HttpGet("permanentes")]
    public async Task<IActionResult> BuscarDentesPermanentes([FromQuery] int odontograma)
    {
        // Here the query parameter is named "odontograma" rather than "odontoCod", so callers must
        // use that key.
        var resultado = await _odontogramaService.BuscarDentesPermanentesAsync(odontograma);
        return Ok(resultado);
    }
}
