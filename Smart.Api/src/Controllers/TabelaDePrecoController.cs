/*
 * Serves price-table maintenance over HTTP: contract default values, per-agreement prices, table
 * headers and table items. Agreement prices, tables and items are each read with GET and written
 * with POST on the same route. Write actions check required fields here and return 400 before the
 * service is called. Reads map a missing result to 204 or 404, and the 404 messages point clients
 * to POST for inclusion.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Mvc;
using Smart.Application.DTO.TabelaDePreco;
using Smart.Application.Services.Cadastros;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Api.Controllers
{
    [Authorize]
    [Route("[controller]")]
    [ApiController]
    public class TabelaDePrecoController : ControllerBase
    {
        private readonly TabelaDePrecoService _tabelaDePrecoService;

        public TabelaDePrecoController(TabelaDePrecoService tabelaDePrecoService)
        {
            _tabelaDePrecoService = tabelaDePrecoService;
        }

        [HttpPost("valor-padrao-contrato")]
        public async Task<IActionResult> ObterValorPadraoContrato([FromBody] DTOValorPadraoContrato[] request)
        {
            // Takes an array of requests in one body and returns one list; a non-null but empty
            // list is still sent with 200.
            List<DTOValorPadraoContrato> preco = await _tabelaDePrecoService.ObterValorPadraoContrato(request);

            if (preco != null)
            {
                return Ok(preco);
            }

            return NoContent();
        }

        [HttpGet("convenio")]
        public async Task<IActionResult> ObterPrecoParaAlteracao(
            [FromQuery] string? cnvCod,
            [FromQuery] string? smkTipo,
            [FromQuery] string? smkCod)
        {
            DTOPrecoConvenio? preco = await _tabelaDePrecoService.ObterPrecoParaAlteracaoAsync(cnvCod, smkTipo, smkCod);

            if (preco == null)
            {
                // A missing price is reported as 404 with a message telling the client to use POST
                // to create it.
                return NotFound(new { mensagem = "Registro não encontrado. Use POST para inclusão." });
            }

            return Ok(preco);
        }

        [HttpPost("convenio")]
        public async Task<IActionResult> SalvarPreco([FromBody] DTOPrecoConvenio dto)
        {
            // All three keys must be non-empty; a null body also falls into this 400.
            if (dto == null || string.IsNullOrEmpty(dto.CnvCod) || string.IsNullOrEmpty(dto.SmkTipo) || string.IsNullOrEmpty(dto.SmkCod))
            {
                return BadRequest("CNV, SmkTipo e SmkCod são obrigatórios.");
            }

            await _tabelaDePrecoService.SalvarPrecoAsync(dto);

            return NoContent();
        }

        [HttpGet("tabela-precos")]
        public async Task<IActionResult> ObterTabelaPreco([FromQuery] DTOTabelaDePreco filtro)
        {
            // The service returns a page of prices and a total count as a tuple, which is sent
            // back as an object with total and precos.
            var (precos, total) = await _tabelaDePrecoService.ConsultarTabelaPrecoAsync(filtro);
            return Ok(new { total, precos });
        }

        [HttpPost("tabela-precos")]
        public async Task<IActionResult> SalvarTabelaPreco([FromBody] DTOTabelaDePreco dto)
        {
            // TabCod, TabNome and TabIndBase are required; TabDelLogica is optional and defaulted
            // below.
            if (dto == null || string.IsNullOrEmpty(dto.TabCod) || string.IsNullOrEmpty(dto.TabNome) || string.IsNullOrEmpty(dto.TabIndBase))
            {
                return BadRequest("TabCod, TabNome e TabIndBase são obrigatórios.");
            }

            if (string.IsNullOrEmpty(dto.TabDelLogica))
            {
                dto.TabDelLogica = "N"; // Default value for TabDelLogica
            }

            await _tabelaDePrecoService.SalvarTabAsync(dto);
            return NoContent();
        }

        [HttpGet("itens")]
        public async Task<IActionResult> ObterItensTabelaPreco(
            [FromQuery] string? tabCod,
            [FromQuery] string? smkTipo = null,
            [FromQuery] string? smkCod = null,
            [FromQuery] int page = 1,
            [FromQuery] int pageSize = 20,
            [FromQuery] string? orderBy = "smk")

        {
            // Both smkTipo and smkCod must be non-blank to ask for one exact item; if only one is
            // given it is ignored and the paged listing runs.
            if (!string.IsNullOrWhiteSpace(smkTipo) && !string.IsNullOrWhiteSpace(smkCod))
            {
                var itemExato = await _tabelaDePrecoService.ObterItemPrecoParaAlteracaoAsync(tabCod, smkTipo, smkCod);
                if (itemExato == null)
                    return NotFound(new { mensagem = "Registro não encontrado. Use POST para inclusão." });

                return Ok(itemExato);
            }

            // Without paging arguments this asks for page 1 of 20 items ordered by smk; tabCod may
            // be null and is passed on as such.
            var listaPaginada = await _tabelaDePrecoService.ListarItensPrecoPorTabAsync(tabCod, page, pageSize, orderBy);
            return Ok(listaPaginada);
        }

        [HttpPost("itens")]
        public async Task<IActionResult> SalvarItensTabelaPreco([FromBody] DTOItemTabelaDePreco dtoItem)
        {
            // 1. Validação de entrada (DTO)
            if (dtoItem == null || string.IsNullOrEmpty(dtoItem.PreTabCod) || string.IsNullOrEmpty(dtoItem.PreSmkTipo) || string.IsNullOrEmpty(dtoItem.PreSmkCod) || string.IsNullOrEmpty(dtoItem.PreUmoSigla))
            {
                // PreUmoSigla is checked alongside the table and item keys, so an item cannot be
                // saved without a currency unit.
                return BadRequest("O código da tabela (PreTabCod), o item (SmkTipo e SmkCod) e a unidade monetária (PreUmoSigla) são obrigatórios.");
            }

            // 2. A lógica de "Save" (Insert ou Update) está no Service
            await _tabelaDePrecoService.SalvarItemPrecoAsync(dtoItem);

            return NoContent();
        }
    }
}
