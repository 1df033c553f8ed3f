/*
 * Maps authenticated HTTP requests under the controller's route onto the injected
 * OrcamentoService, which is its only state. Two POST actions save or synchronize a record, and a
 * GET action builds a DTOOrcamento filter from query values and picks one of two search methods.
 * The remaining actions return lookup lists, a validity date, a cancellation result or an approval
 * check. Each action awaits exactly one service call. The two save actions turn a null result into
 * 400, while the other actions pass the service result straight to Ok without a null check.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.RateLimiting;
using Smart.Application.DTO.Orcamento;
using Smart.Application.Services.Financeiro;

namespace Smart.Api.Controllers
{
    /// <summary>
    /// Class-level [Authorize] requires an authenticated caller for every action here, and no
    /// action opts out with AllowAnonymous.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class OrcamentoController : ControllerBase
    {
        private readonly OrcamentoService _orcamentoService;

        public OrcamentoController(OrcamentoService orcamentoService)
        {
            _orcamentoService = orcamentoService;
        }
        /// <summary>
        /// Returns the saved DTO as 200, or 400 when the service returns null; a body that fails
        /// model binding is already rejected with 400 by the ApiController attribute before this
        /// runs.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> SalvarOrcamento([FromBody] DTOOrcamento dtoOcamentoGravar)
        {
            var dtoGravado = await _orcamentoService.SalvarOrcamentoAsync(dtoOcamentoGravar);

            if (dtoGravado is not null)
            {
                return Ok(dtoGravado);
            }

            return BadRequest();
        }

        /// <summary>
        /// This shares the name SalvarOrcamento with the action above as a C# overload, and routing
        /// tells them apart by the extra route segment. The body here is a bare JSON number such as
        /// 123, not an object.
        /// </summary>
        [HttpPost("sincronizar-pixeonconnect")]
        public async Task<IActionResult> SalvarOrcamento([FromBody] int orpNum)
        {
            var velvibexConnect = await _orcamentoService.SincronizarVelvibexConnectAsync(orpNum);

            if (velvibexConnect is not null)
            {
                return Ok(velvibexConnect);
            }

            return BadRequest();
        }
        [HttpGet]
        public async Task<IActionResult> BuscarOrcamento([FromQuery] int? orpnum,
            [FromQuery] int?[] orpnums,
            [FromQuery] DateTime? dataInicio,
            [FromQuery] DateTime? dataFim,
            [FromQuery] int? pacReg,
            [FromQuery] string orpStrSolic,
            [FromQuery] string orpStatus,
            [FromQuery] string orpNumExternoAlfa,
            [FromQuery] bool? buscaResumida = true)
        {
            // Absent numeric filters become 0 and absent dates become DateTime.MinValue, so the
            // service receives those values rather than null for anything the caller left out.
            // buscaResumida is true when the query omits it.
            var filtro = new DTOOrcamento
            {
                OrpNum = orpnum ?? 0,
                dataInicio = dataInicio ?? DateTime.MinValue,
                dataFim = dataFim ?? DateTime.MinValue,
                OrpPacReg = pacReg ?? 0,
                buscaResumida = buscaResumida,
                orpNums = orpnums,
                OrpStrSolic = orpStrSolic,
                OrpStatus = orpStatus,
                OrpNumExternoAlfa = orpNumExternoAlfa,
            };

            // A request with at least one orpnums value, e.g. ?orpnums=5&orpnums=7, sends the
            // whole filter to BuscaPorOrpNumsAsync; with none, BuscarAsync handles it.
            if (filtro.orpNums.Length > 0)
            {
                var busca = await _orcamentoService.BuscaPorOrpNumsAsync(filtro);
                return Ok(busca);
            }
            else
            {
                var busca = await _orcamentoService.BuscarAsync(filtro);
                return Ok(busca);
            }
        }


        [HttpGet("ListaConvenio")]
        public async Task<IActionResult> GetListConvenio()
        {
            var convenios = await _orcamentoService.ListarConvenioAsync();

            return Ok(convenios);
        }

        /// <summary>
        /// Forwards the free-text busca and the tdcCod code unchanged to ListarTdcAsync.
        /// </summary>
        [HttpGet("ListaTipoDesconto")]
        public async Task<IActionResult> GetListTipoDesconto([FromQuery]string busca, [FromQuery]string tdcCod)
        {
            var TipoDescontos = await _orcamentoService.ListarTdcAsync(busca,tdcCod);

            return Ok(TipoDescontos);
        }

        [HttpGet("ListaLocalEntrega")]
        public async Task<IActionResult> GetListLocalEntrega()
        {
            var locaisEntrega = await _orcamentoService.ListarLocalEntregaAsync();

            return Ok(locaisEntrega);
        }

        [HttpGet("ListaPlano")]
        public async Task<IActionResult> GetListPlano()
        {
            var locaisEntrega = await _orcamentoService.ListarPlanoAsync();

            return Ok(locaisEntrega);
        }

        [HttpGet("ListaRecepcao")]
        public async Task<IActionResult> GetListRecepcao()
        {
            var locaisEntrega = await _orcamentoService.ListarRecepcaoAtendimentoAsync();

            return Ok(locaisEntrega);
        }

        /// <summary>
        /// The service takes strCod first and the optional dataBase second, the reverse of the
        /// query order; an omitted dataBase is passed on as null.
        /// </summary>
        [HttpGet("validade-orcamento")]
        public async Task<IActionResult> obterValidadeOrcameto([FromQuery] DateOnly? dataBase, [FromQuery]string strCod)
        {
            var locaisEntrega = await _orcamentoService.ObterDataValidadeOrpAsync(strCod,dataBase);

            return Ok(locaisEntrega);
        }

        [HttpGet("ListaMotivoDesconto")]
        public async Task<IActionResult> ObterListaMotivoDesconto([FromQuery] string tdcCod)
        {
            var listaMotivo = await _orcamentoService.ListarMotivoDescontoAsync(tdcCod);

            return Ok(listaMotivo);
        }
        [HttpGet("ListaEmpresaContrato")]
        public async Task<IActionResult> ObterListaEmpresaContrato([FromQuery] string tipoContrato)
        {
            var listaMotivo = await _orcamentoService.ListarEmpresaVinculoContratoAsync(tipoContrato);

            return Ok(listaMotivo);
        }

        /// <summary>
        /// Always answers 200 and wraps the service result in an object with a single orcamento
        /// field, so clients read it from that property rather than the body root.
        /// </summary>
        [HttpPost("cancelar")]
        public async Task<IActionResult> CancelarOrcamento([FromBody] DTOOrcamentoCancelar dtoOcamentoCancelar)
        {
            var cancelarOrcamento = await _orcamentoService.CancelarOrcamentoAsync(dtoOcamentoCancelar);

            return Ok(new { orcamento = cancelarOrcamento });
        }

        /// <summary>
        /// The service's string is sent back as the response body unchanged; the action does not
        /// interpret it.
        /// </summary>
        [HttpGet("valida-aprovacao-orcamento")]
        public async Task<IActionResult> ValidaAprovacaoOrcamento([FromQuery]int orpNum)
        {
            string retorno = await _orcamentoService.ValidaAprovacaoOrcamentoAsync(orpNum);

            return Ok(retorno);
        }

    }
}
