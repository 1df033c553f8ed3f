/*
 * Declares async reads keyed by the four-part Rcl key (rclPac, rclTpcod, rclCod, rclDthr) or by
 * the Osm item triple (osmSerie, osm, smmNum), plus user lookups by login and by psvCod.
 */
using Smart.Application.DTO.ImagensPaciente;
using Smart.Domain;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IImagensPacienteRepository
    {
        Task<DTOImagensPacienteDadosAcesso> BuscarDadosAcessoAsync(int rclPac, string rclTpcod, string rclCod, System.DateTime rclDthr);

        /// <summary>
        /// Batch form of BuscarDadosAcessoAsync that takes a collection of Rcl keys and returns a
        /// list of DTOs.
        /// </summary>
        Task<List<DTOImagensPacienteDadosAcesso>> BuscarDadosAcessoLoteAsync(
            IReadOnlyCollection<(int rclPac, string rclTpcod, string rclCod, System.DateTime rclDthr)> chaves);

        /// <summary>
        /// Returns a HashSet of the same tuple type as the input, so callers can test each key with
        /// Contains; value tuples compare element by element.
        /// </summary>
        Task<HashSet<(short osmSerie, int osm, int smmNum)>> BuscarItensComAccessionAsync(
            IReadOnlyCollection<(short osmSerie, int osm, int smmNum)> chaves);

        Task<string?> BuscarCodigoAmostraItemOsAsync(short osmSerie, int osm, int smmNum);

        Task<bool> ExisteCoAssinaturaAsync(int rclPac, string rclTpcod, string rclCod, System.DateTime rclDthr, int psvCod);

        Task<Usr?> BuscarUsuarioPorLoginAsync(string login);
        Task<List<string>> BuscarLoginsDoPrestadorAsync(int psvCod);
    }
}
