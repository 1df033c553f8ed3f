/*
 * Exposes HTTP endpoints over the service/material/kit catalogue. It lists active, external and
 * routing-related items, registers an external-lab routing and lists existing routings. Each
 * action turns query or body values into arguments for SmkService and wraps the result. Only the
 * registration also calls UsuarioService, to swap a login for a provider code before the record is
 * created.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration.UserSecrets;
using Smart.Application.Constantes;
using Smart.Application.DTO.EncaminhamentoSmk;
using Smart.Application.DTO.Encaminhamento;
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.DTO.TabelaDePreco;
using Smart.Application.DTO.Usuario;
using Smart.Application.Services.Cadastros;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Api.Controllers
{

    /// <summary>
    /// Applied at class level, so every action here requires an authenticated caller.
    /// </summary>
    [Authorize]
    [Route("[controller]")]
    [ApiController]
    public class ServicoMaterialKitController : ControllerBase
    {
        private readonly SmkService _smkService;
        private readonly UsuarioService _usuarioService;

        public ServicoMaterialKitController(SmkService smkService, UsuarioService usuarioService)
        {
            _smkService = smkService;
            _usuarioService = usuarioService;
        }

        [HttpGet("servicos-ativos")]
        public async Task<IActionResult> ListarServicosAtivos(
            [FromQuery] string? smkCod,
            [FromQuery] string? smkTipo,
            [FromQuery] string? smkNome,
            [FromQuery] string? smkRot,
            [FromQuery] string? busca)
        {
            // All five filters are optional and are passed through as given, null included; the
            // list is returned with 200 even when empty.
            List<DTOSmk> lista = await _smkService.ListarServicosAtivosAsync(smkTipo, smkCod, smkNome, smkRot, busca);

            return Ok(lista);
        }

        [HttpGet("servicos-externos")]
        public async Task<IActionResult> ListarServicosExternos(
            [FromQuery] string? empCod,
            [FromQuery] string? busca)
        {
            // empCod is bound as a string and converted here, so a missing or non-numeric value
            // makes int.Parse throw instead of producing a 400.
            List<DTOSmk> lista = await _smkService.ListarServicosExternosAsync(int.Parse(empCod), busca);

            return Ok(lista);
        }

        [HttpGet("servicos-encaminhamento")]
        public async Task<IActionResult> ListarServicosEncaminhamentos(
            [FromQuery] string? empCod,
            [FromQuery] int? encId
            )
        {
            // Same int.Parse conversion of empCod as above; encId may stay null and is forwarded
            // as such.
            List<DTOSmk> lista = await _smkService.ListarServicoEncaminhamentoAsync(int.Parse(empCod), encId);

            return Ok(lista);
        }

        [HttpPost("encaminhamento-servicos-externos")]
        public async Task<IActionResult> CadastrarEncaminhamentoServicosExternos(
            [FromBody] DTOEncaminhamentoSmk dtoEncSmk
            )
        {

            DTOUsuarioFiltro dtoUsuario = new DTOUsuarioFiltro();
            // The incoming psv field is treated as a login; a null value becomes an empty string
            // before the lookup.
            dtoUsuario.UsrLogin = dtoEncSmk.psv ?? "";

            Psv? dadosUsuario = await _usuarioService.BuscarPrestadorPorUsuarioAsync(dtoUsuario);

            // If the login matches a provider, psv is overwritten with that provider's code;
            // otherwise the original text reaches the service unchanged.
            if (dadosUsuario != null)
            {
                dtoEncSmk.psv = dadosUsuario.PsvCod.ToString() ?? "";
            }

            Smart.Domain.Entities.EncLabExt encaminhamento = await _smkService.CadastrarEncaminhamentoServicosExternos(dtoEncSmk);

            return Ok(encaminhamento);
        }

        [HttpGet("lista-encaminhamento")]
        public async Task<IActionResult> ListarEncaminhamentos(
            [FromQuery] int psvCod,
            [FromQuery] int pacreg,
            [FromQuery] DateTime dataInicio,
            [FromQuery] DateTime dataFim)
        {
            List<DTOEncaminhamento> lista = await _smkService.ListarEncaminhamentoAsync(psvCod, pacreg, dataInicio, dataFim);

            // An empty result gives 204 rather than an empty array.
            if (lista.Count > 0)
            {
                return Ok(lista);
            }

            return NoContent();
        }
    }
}
