/*
 * Declares the async contract for Img documents linked to an Osm identified by the pair
 * osmSerie/osmNum. It covers lookups of the Osm, its procedures and its linked documents, plus
 * inserts and one update. Img rows are keyed by a decimal imgCod, and linking an Img to an Osm is
 * a separate ImgOsm insert from the Img insert itself.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Domain.Entities;
using Smart.Application.DTO.DocumentoTiss;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IDocumentoTissRepository
    {
        Task<Osm> BuscarOsPorChaveAsync(short osmSerie, int osmNum);
        Task<string> BuscarNomeConvenioAsync(string cnvCod);
        Task<bool> ExisteRclComStatusAsync(short osmSerie, int osmNum, IEnumerable<string> status);
        /// <summary>
        /// The login parameter is passed alongside the Osm key and the incluirExcluidos flag.
        /// </summary>
        Task<List<DTODocumentoTiss>> BuscarPorOsAsync(short osmSerie, int osmNum, bool incluirExcluidos, string login);
        Task<DTODocumentoTiss?> BuscarPorCodAsync(short osmSerie, int osmNum, decimal imgCod, string login);
        Task<List<Tdp>> BuscarTiposDocumentoTissAsync();
        Task<List<DTOProcedimentoOs>> BuscarProcedimentosOsAsync(short osmSerie, int osmNum);
        Task<Img?> BuscarImgPorCodAsync(decimal imgCod);
        Task<bool> ExisteVinculoComOsAsync(short osmSerie, int osmNum, decimal imgCod);
        Task AdicionarImgAsync(Img img);
        /// <summary>
        /// This variant of AdicionarImgAsync also receives a caxId.
        /// </summary>
        Task AdicionarImgEmCaxAsync(Img img, int caxId);
        Task AdicionarImgOsmAsync(ImgOsm imgOsm);
        Task AtualizarImgAsync(Img img);
    }
}
