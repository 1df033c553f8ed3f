/*
 * Searches text templates through the repository and maps the results to DTOs. For a single text,
 * ObterTexto fills generic, patient and provider placeholders in the RTF, removes the ones still
 * unfilled, and converts the result to SFDT. Each step takes the previous step's output, so their
 * order matters. ObterTexto relies on BuscarTextosAsync being called with trazerRtf true, because
 * otherwise CabTexto would already be empty.
 */
using Smart.Application.DTO.Textos;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Textos;
using Smart.Application.UTIL.Syncfusion;
using Smart.LaudoGen.Contracts;
using Smart.Util;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Smart.Application.Services.Operacional
{
    public sealed class TextosService
    {
        private readonly ITextosRepository _textosRepository;
        private readonly ILaudoRtfPlaceholderService _laudoRtf;
        private readonly SyncFusion _syncFusion;
        private readonly IRequestContext _requestContext;


        public TextosService(ITextosRepository textosRepository, ILaudoRtfPlaceholderService laudoRtf, SyncFusion syncFusion, IRequestContext requestContext)
        {
            _textosRepository = textosRepository;
            _laudoRtf = laudoRtf;
            _syncFusion = syncFusion;
            _requestContext = requestContext;
        }

        /// <summary>
        /// Unless trazerRtf is true, every returned item has CabTexto set to "", so list lookups
        /// carry no RTF content.
        /// </summary>
        public async Task<List<DTOTexto>> BuscarTextosAsync(DTOTexto texto, bool trazerRtf = false)
        {
            var lista = CabDTOTexto.ToDtoList(await _textosRepository.BuscarTextosContendoAsync(texto));
            if (!trazerRtf) 
                foreach(var item in lista) { item.CabTexto = ""; }
            return lista;
        }

        /// <summary>
        /// The texto argument is only the search filter; it is replaced by the first match. When
        /// nothing matches, SmartErrorException is thrown.
        /// </summary>
        public async Task<DTOTexto> ObterTexto(int pacReg, DTOTexto texto)
        {
            var lista = await BuscarTextosAsync(texto, true);
            if (lista == null || lista.Count == 0)
                throw new SmartErrorException("Texto não encontrado.");
            texto = lista[0];
            texto.CabTexto = await _laudoRtf.CarregaDadosGenericosNoRtf(texto.CabTexto, _requestContext.ClaimSmart.Usuario, null);
            texto.CabTexto = await _laudoRtf.CarregaDadosPacienteNoRtf(texto.CabTexto, pacReg);
            texto.CabTexto = await _laudoRtf.CarregaDadosPrestadorNoRtf(texto.CabTexto, _requestContext.ClaimSmart.Usuario, 0, false, "", "", 0);
            // This runs after all three fills, so it removes only the placeholders that none of
            // them filled.
            texto.CabTexto = _laudoRtf.RemoverCamposNaoPreenchidos(texto.CabTexto);
            // This step is last because the earlier steps work on RTF text; after it, CabTexto
            // holds SFDT rather than RTF.
            texto.CabTexto = _syncFusion.ConvertRtfToSfdt(texto.CabTexto); 
            return texto;
        }
    }
}
