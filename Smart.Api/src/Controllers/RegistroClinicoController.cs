/*
 * Exposes clinical-record operations over HTTP by unpacking each request's body, query or route
 * values and handing them to the one injected RegistroClinicoService, then turning the result into
 * an HTTP response. The controller keeps no state of its own beyond that service reference, so its
 * actions do not depend on one another's call order. Most actions return the service result as 200
 * unchanged. A few map an empty or false result to 204, 404 or a thrown SmartWarningException, or
 * wrap a plain value in a named JSON property.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.Impressao;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.DTO.WebDatawindow;
using Smart.Application.Extensao;
using Smart.Application.Services.Clinico;

namespace Smart.Api.Controllers
{
    /// <summary>
    /// Authorization set at class level covers every action here, since none opts out. The
    /// "[controller]" token resolves to "RegistroClinico", so each action's route is appended to
    /// that segment.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class RegistroClinicoController : ControllerBase
    {
        /// <summary>
        /// The only dependency; every action forwards its work to this service instance supplied
        /// through the constructor.
        /// </summary>
        private readonly RegistroClinicoService _registroClinicoService;

        public RegistroClinicoController(RegistroClinicoService registroClinicoService)
        {
            _registroClinicoService = registroClinicoService;
        }

        /// <summary>
        /// The body parameter needs no [FromBody] because [ApiController] binds complex types from
        /// the body by default. Whatever the service call produces is ignored, and the action
        /// always answers 200 with no content once it completes.
        /// </summary>
        [HttpPost("NewLdDiversos")]
        public async Task<IActionResult> NewLdDiversos(DTORclPkRequest rclPkRequest)
        {
            await _registroClinicoService.GetNewRclLdDiversosAsync(
                rclPkRequest.rclPac,
                rclPkRequest.rclTpCod,
                rclPkRequest.rclCod,
                rclPkRequest.rclDthr
            );

            return Ok();
        }

        /// <summary>
        /// Clients reach this through the "GetAtrFormulario" route, not the method name. The
        /// service result is wrapped so the response body is an object with a single rclTxtLaudo
        /// property.
        /// </summary>
        [HttpPost("GetAtrFormulario")]
        public async Task<IActionResult> GetRclTxtFormulario(DTORclPkRequest rclPkRequest)
        {
            var rclTxtLaudo = await _registroClinicoService.GetRclTxtLaudoFormularioAsync(
                rclPkRequest.rclPac,
                rclPkRequest.rclTpCod,
                rclPkRequest.rclCod,
                rclPkRequest.rclDthr
            );

            return Ok(new { rclTxtLaudo });
        }

        [HttpPost("GetAtrFormularioAtual")]
        public async Task<IActionResult> GetRclTxtFormularioAtual(DTORegistroClinico rclPkRequest)
        {
            // BuscarAsync yields a collection of matching records. Only the first is kept, so with
            // no match rclTxtLaudo is null and the response is still 200.
            var rclTxtLaudo = (await _registroClinicoService.BuscarAsync(rclPkRequest)).FirstOrDefault();

            return Ok(new { rclTxtLaudo });
        }

        [HttpPost("GetAtrFormularioUltimo")]
        public async Task<IActionResult> GetRclTxtFormularioUltimo(DTORclPkRequest rclPkRequest)
        {
            var rclTxtLaudo = await _registroClinicoService.GetRclTxtLaudoFormularioUltimoAsync(
                rclPkRequest.rclPac,
                rclPkRequest.rclTpCod,
                rclPkRequest.rclCod,
                rclPkRequest.rclDthr
            );

            return Ok(new { rclTxtLaudo });
        }

        /// <summary>
        /// Accepts an array of records and saves each one with the same service call used by the
        /// single-record Gravar action.
        /// </summary>
        [HttpPost("gravar-formulario")]
        public async Task<IActionResult> GravarRclTxtFormulario(DTORegistroClinico[] request)
        {
            // Each save is awaited before the next starts, so records are written in array order.
            // An exception from one item stops the loop, and later items are never sent.
            foreach (var item in request)
            {
                await _registroClinicoService.GravarRegistroClinicoAsync(item);
            }
            // Echoes the request array as received, not the values returned by
            // GravarRegistroClinicoAsync.
            return Ok(request);
        }

        [HttpGet("historico")]
        public async Task<IActionResult> ObterHistoricoAnamnese(
            [FromQuery] int pacReg,
            [FromQuery] string tipo,
            [FromQuery] DateTime? dataInicio,
            [FromQuery] DateTime? dataFim)
        {
            // The service takes tipo before pacReg, the reverse of the query parameter order, so
            // keep the argument order when editing.
            var response = await _registroClinicoService.ObterHistoricoAsync(tipo, pacReg, dataInicio, dataFim);

            // An empty history gives 204 with no body instead of 200 with an empty list.
            if (response.Count == 0)
                return NoContent();

            return Ok(response);
        }

        [HttpPost("registros-paciente")]
        public async Task<IActionResult> ListarRclPaciente([FromBody] DTORclFiltro request)
        {
            var response = await _registroClinicoService.ListarRclPacienteAsync(request);
            return Ok(response);
        }

        [HttpGet("obter-servico")]
        public async Task<IActionResult> ObterServico()
        {
            var response = await _registroClinicoService.ObterServicoAsync();
            return Ok(response);
        }

        [HttpGet("obter-classificacao")]
        public async Task<IActionResult> ObterClassificacao()
        {
            var response = await _registroClinicoService.ObterClassificacaoAsync();
            return Ok(response);
        }

        [HttpGet("obter-especialidade")]
        public async Task<IActionResult> ObterEspecialidade()
        {
            // This service call is synchronous, so its value goes straight into the response.
            var response = _registroClinicoService.ObterEspecialidade();
            return Ok(response);
        }

        [HttpPost("acesso-laudo-bloqueado")]
        public async Task<IActionResult> ValidarAcessoLaudoBloqueado(DTORclPkRequest request)
        {
            var response = await _registroClinicoService.ValidarAcessoLaudoBloqueadoAsync(request);
            return Ok(response);
        }

        [HttpPost("bloquear-laudo")]
        public async Task<IActionResult> BloquearDesbloquearLaudo(DTORclPkRequest request)
        {
            var response = await _registroClinicoService.BloquearDesbloquearLaudoAsync(request);
            return Ok(response);
        }

        [HttpPost("obter-pdf-cdg")]
        public async Task<IActionResult> ObterPdfCdg([FromBody] DTOCdg request)
        {
            var response = await _registroClinicoService.ObterPdfCdgAsync(request);
            return Ok(response);
        }

        [HttpPost("obter-pdf-nexodata")]
        public async Task<IActionResult> ObterPdfNexodata([FromBody] DTOImpressao request)
        {
            var response = await _registroClinicoService.ObterPdfNexodataAsync(request);
            // A null or empty filename from the service means no PDF was produced, which is
            // reported as 404; otherwise only the name is returned inside a filename property.
            if (string.IsNullOrEmpty(response))
                return NotFound();
            return Ok(new { filename = response });
        }

        [HttpPost("registro-clinico")]
        public async Task<IActionResult> Gravar([FromBody] DTORegistroClinico registroClinico)
        {
            // A null result from the save becomes 204, so clients must handle both 200 with the
            // saved record and an empty 204.
            var response = await _registroClinicoService.GravarRegistroClinicoAsync(registroClinico);
            if (response != null)
                return Ok(response);
            return NoContent();
        }

        [HttpPost("info-dados-laudo")]
        public async Task<IActionResult> InfoDadosLaudo([FromBody] DTOInfoRclRequest filtro)
        {
            // Copies the four key fields from the request into a record DTO so the generic
            // BuscarAsync lookup can be reused.
            var rcl = new DTORegistroClinico();

            rcl.RclTpcod = filtro.rclTpCod;
            rcl.RclPac = filtro.rclPac;
            rcl.RclCod = filtro.rclCod;
            // If rclDthr is a string, Convert.ToDateTime parses it with the current culture and
            // throws FormatException on text it cannot read; a null value becomes
            // DateTime.MinValue.
            rcl.RclDthr = Convert.ToDateTime(filtro.rclDthr);

            // Two steps in order: find the matching records first, then pass that same list to the
            // service to attach laudo data before returning it.
            var response = await _registroClinicoService.BuscarAsync(rcl);
            var registrosComLaudo = await _registroClinicoService.ObterLaudoRegistroClinicoAsync(response);

            return Ok(registrosComLaudo);
        }

        /// <summary>
        /// Bound to GET on the controller route itself; every filter is optional in the query
        /// string.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Buscar(
            [FromQuery] int? rclPac,
            [FromQuery] string rclTpcod,
            [FromQuery] string rclCod,
            [FromQuery] DateTime? rclDthr,
            [FromQuery] int? rclOsmSerie,
            [FromQuery] int? rclOsm,
            [FromQuery] int? rclSmm)
        {

            var rcl = new DTORegistroClinico();
            // An absent patient becomes 0 rather than null, so the service sees 0 whenever the
            // filter was omitted.
            rcl.RclPac = rclPac ?? 0;
            rcl.RclTpcod = rclTpcod;
            rcl.RclCod = rclCod;
            // An omitted date becomes DateTime.MinValue, the default for DateTime.
            rcl.RclDthr = rclDthr.GetValueOrDefault();
            // Missing series becomes 0. The int-to-short cast wraps in an unchecked context, for
            // example 40000 becomes -25536.
            rcl.RclOsmSerie = (short)(rclOsmSerie ?? 0);
            // Unlike the fields above, RclOsm and RclSmm keep null when omitted.
            rcl.RclOsm = rclOsm;
            rcl.RclSmm = rclSmm;

            var response = await _registroClinicoService.BuscarAsync(rcl);
            return Ok(response);

        }

        [HttpGet("maisusadospsv")]
        public async Task<IActionResult> BuscarRegistrosMaisUsadosPrestador(
            [FromQuery] int psvCod)
        {
            // The service always receives 0 for smkCod here, never null, so only psvCod varies
            // between calls.
            int? smkCod = 0;
            var response = await _registroClinicoService.BuscarRegistrosMaisUsadosAsync(smkCod, psvCod);
            return Ok(response);

        }

        [HttpGet("favoritospsv")]
        public async Task<IActionResult> BuscarRegistrosFavoritosPrestador(
            [FromQuery] int psvCod, 
            [FromQuery] string registroTranscricaoAudio)
        {
            // An omitted registroTranscricaoAudio is sent to the service as "N".
            var response = await _registroClinicoService.BuscarRegistrosFavoritosAsync(psvCod, registroTranscricaoAudio ?? "N");
            return Ok(response);

        }

        [HttpGet("buscarNovo")]
        public async Task<IActionResult> BuscarRegistrosNovo(
            [FromQuery] int psvCod,
            [FromQuery] string tipo,
            [FromQuery] string smkNome,
            [FromQuery] string registroTranscricaoAudio)
        {
            // Same "N" default for the transcription flag as the favourites lookup above.
            var response = await _registroClinicoService.BuscarRegistrosNovoSmkAsync(psvCod, tipo, smkNome, registroTranscricaoAudio ?? "N");
            return Ok(response);

        }

        [HttpGet("dadosParaNovoRegistro")]
        public async Task<IActionResult> ObterDadosParaNovoRegistro(
            [FromQuery] int pacReg,
            [FromQuery] string smkCod,
            [FromQuery] string smkTipo,
            [FromQuery] short hspNum)
        {
            var response = await _registroClinicoService.ObterDadosParaNovoRegistroAsync(pacReg, smkCod, smkTipo, hspNum);

            return Ok(response);
        }

        /// <summary>
        /// The record key comes from the body and the new provider code from the query string. The
        /// service result is not inspected, and 200 is returned once it completes.
        /// </summary>
        [HttpPost("altera-prestador")]
        public async Task<IActionResult> ModificaPrestador(
            DTORclPkRequest request, 
            [FromQuery] int psvCod)
        {
            await _registroClinicoService.AlteraPrestadorSolicitanteAsync(request, psvCod);
            return Ok();
        }

        [HttpGet("Formulario")]
        public async Task<IActionResult> formulario(
            [FromQuery] string smkCod,
            [FromQuery] string smkTipo)
        {
            var response = await _registroClinicoService.BuscarWebDataWindowAsync(smkCod, smkTipo);
            return Ok(response);
        }

        [HttpPost("cancelar-registro-clinico")]
        public async Task<IActionResult> CancelarRegistroClinico([FromBody] DTORclCancelamento dtoRclCancelamento)
        {
            var response = await _registroClinicoService.CancelarRegistroClinicoAsync(dtoRclCancelamento);
            return Ok(response);
        }

        [HttpPost("montar-laudo-daai")]
        public async Task<IActionResult> MontarLaudoDaai([FromBody] DTORegistroClinico dtoRcl)
        {
            var response = await _registroClinicoService.MontarLaudoDaaiAsync(dtoRcl);
            return Ok(response);
        }

        [HttpPost("validar-pgto-rcl")]
        public async Task<IActionResult> ValidaPgtoRcl([FromBody] DTORclPkRequest dtoRcl)
        {
            var response = await _registroClinicoService.ValidarPgtoRclAsync(dtoRcl);
            // A false result is never returned as 200; it raises SmartWarningException with the
            // payment-status message, so a 200 here always carries true.
            if (!response)
                throw new SmartWarningException("O Status de pagamento do orçamento vinculado ao registro clinico selecionado não foi aprovado.");

            return Ok(response);
        }

        [HttpPatch("atualizar-pk-registro-clinico")]
        public async Task<IActionResult> AtualizarPkRegistroClinico([FromBody] AtualizarRclRequest request)
        {
            // The service is given both the current key and the replacement key of the record.
            var isPkAlterado = await _registroClinicoService.AtualizarChaveAsync(request.RclOld, request.RclNew);

            // On success the new key is echoed back; on false a SmartWarningException is thrown
            // instead of a status code.
            if (isPkAlterado)
                return Ok(request.RclNew);

            throw new SmartWarningException("Não foi possível atualizar o registro");
        }

        [HttpPost("verifica-anexo-rcl")]
        public async Task<IActionResult> VerificaAnexoRcl([FromBody] DTORclPkRequest dtoRcl)
        {
            var response = await _registroClinicoService.VerificaAnexoRclAsync(dtoRcl);
            return Ok(response);

        }

        [HttpPost("salvar-preferencias-usr")]
        public async Task<IActionResult> SalvarPreferenciasRclUsr([FromBody] DTOUsrPreferenciasRclSalvar dtoPref)
        {
            var response = await _registroClinicoService.SalvarPreferenciasRclUsrAsync(dtoPref);
            return Ok(response);

        }

        [HttpGet("obter-preferencias-usr")]
        public async Task<IActionResult> ObterPreferenciasCertificacaoUsr([FromQuery] string usrLogin)
        {
            var response = await _registroClinicoService.ObterPreferenciasRclUsrAsync(usrLogin);
            return Ok(response);

        }

        [HttpPost("obter-registro-grupo")]
        public async Task<IActionResult> ObterRegistrosGrupo([FromBody] DTORegistrosPaciente registroClinico)
        {
            var response = await _registroClinicoService.BuscarFilaDeEsperaGrupoAsync(registroClinico);
            return Ok(response);
        }

        [HttpPost("replicar-registro")]
        public async Task<IActionResult> ReplicarRegistroClinico([FromBody] DTOReplicarRegistros registroClinico)
        {
            await _registroClinicoService.ReplicarRegistroClinicoAsync(registroClinico);
            return Ok();
        }

        /// <summary>
        /// pacReg is taken from the route segment, for example POST
        /// RegistroClinico/obter-criar-antecedente/123.
        /// </summary>
        [HttpPost("obter-criar-antecedente/{pacReg}")]
        public async Task<IActionResult> ObterOuCriarAntecedente(int pacReg)
        {
            var response = await _registroClinicoService.ObterOuCriarAntecedenteAsync(pacReg);
            return Ok(response);
        }

        [HttpGet("ficha-clinica/filtro")]
        public async Task<IActionResult> ObterFiltroFichaClinica(
            [FromQuery] int pacReg,
            [FromQuery] short hspNum,
            [FromQuery] string modulo,
            [FromQuery] string tipoFicha)
        {
            var response = await _registroClinicoService.ObterFiltroFichaClinicaAsync(pacReg, hspNum, modulo, tipoFicha);
            return Ok(response);
        }

        [HttpPost("ficha-clinica/liberar-vencidas")]
        public async Task<IActionResult> LiberarFichasVencidas([FromQuery] int pacReg, [FromQuery] string tipoFicha)
        {
            var response = await _registroClinicoService.LiberarFichasVencidasAsync(pacReg, tipoFicha);
            // The count returned by the service is exposed under quantidadeLiberada.
            return Ok(new { quantidadeLiberada = response });
        }

        [HttpGet("ficha-clinica/validar-acesso")]
        public async Task<IActionResult> ValidarAcessoPorTipoProfissional(
            [FromQuery] int psvCod,
            [FromQuery] string tipoFicha)
        {
            var response = await _registroClinicoService.ValidarAcessoPorTipoProfissionalAsync(psvCod, tipoFicha);
            // The boolean from the service is returned under the podeSalvar property.
            return Ok(new { podeSalvar = response });
        }

        [HttpGet("ficha-clinica/laudo-anterior")]
        public async Task<IActionResult> BuscarLaudoAnterior(
            [FromQuery] int pacReg,
            [FromQuery] string smkCod,
            [FromQuery] short hspNum)
        {
            var response = await _registroClinicoService.BuscarLaudoAnteriorAsync(pacReg, smkCod, hspNum);
            // The previous laudo data is wrapped under dadosLaudo, whatever the service returns,
            // including null.
            return Ok(new { dadosLaudo = response });
        }

        [HttpGet("ficha-clinica/verificar-checklist")]
        public async Task<IActionResult> VerificarChecklistObrigatorio(
            [FromQuery] int pacReg,
            [FromQuery] short hspNum,
            [FromQuery] string tipoFicha)
        {
            // The service returns a tuple. Deconstructing it gives the two flags the names that
            // become the JSON property names in the response.
            var (checklistObrigatorio, checklistExiste) = await _registroClinicoService.VerificarChecklistObrigatorioAsync(pacReg, hspNum, tipoFicha);
            return Ok(new { checklistObrigatorio, checklistExiste });
        }

        [HttpGet("ficha-clinica/verificar-ficha-existente")]
        public async Task<IActionResult> VerificarFichaExistente(
            [FromQuery] int pacReg,
            [FromQuery] string tipoFicha,
            [FromQuery] int psvCod)
        {
            // The service result is returned directly, with no empty-result handling in this
            // action.
            var response = await _registroClinicoService.VerificarFichaExistenteAsync(pacReg, tipoFicha, psvCod);
            return Ok(response);
        }

    }
}
