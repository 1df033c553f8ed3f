/*
 * Declares lookups of Psv, specialties, favourite Exm entries and pending items, plus writes for
 * Exf favourites and new Psv records. The favourite members work with the Exf found by exmCod and
 * usrLogin, and with the Usr found by login.
 */
using Smart.Application.DTO.Prescricao;
using Smart.Application.DTO.Prestador;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IPrestadorServicoRepository
    {
        Task<List<DTOEspecialidadeMedica>> BuscarEspecialidade(int prestador);
        Task<List<Psv>> BuscarPrestadorAsync(int? psvCod, string? psvNome);
        Task<List<Exm>> BuscarExamesFavoritosAsync(string? usrLogin);
        Task<Exf?> BuscarExameFavoritoExistenteAsync(decimal exmCod, string usrLogin);
        Task RemoverExameFavoritoAsync(Exf exf);
        Task<Usr?> BuscarUsuarioPorLoginAsync(string? usrLogin);
        Task AdicionarExameFavoritoAsync(Exf exf);
        /// <summary>
        /// Every filter after psvCod is a nullable string, and the dates are passed as text as
        /// well.
        /// </summary>
        Task<List<DTOPrestadorListaPendencias>> BuscarPendenciasPrestadorAsync(
            int pacReg, int psvCod, string? rclAss, string? smkCod,
            string? dataInicial, string? dataFinal, string? rclStatus);
        Task<Psv?> CadastrarPrestadorAsync(Psv prestador);
    }
}
