/*
 * Handles service providers: searching and registering them, reading specialties, and listing and
 * toggling the logged-in user's favorite exams. The pending-items search is also passed through
 * here. Entities are turned into DTOs by the Psv and Exm mappers. The user is identified only by
 * the login in the request claims. Each write ends with its own CommitAsync call.
 */
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.Prescricao;
using Smart.Application.DTO.Prestador;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Prestador;
using Smart.Application.Mapper.PedidoExame;

namespace Smart.Application.Services.Cadastros
{
    public sealed class PrestadorServicoService
    {
        private readonly IPrestadorServicoRepository _prestadorServicoRepository;
        /// <summary>
        /// Source of the login used by the favorite-exam methods.
        /// </summary>
        private readonly IRequestContext _requestContext;
        private readonly IUnitOfWork _unitOfWork;
        public PrestadorServicoService(IPrestadorServicoRepository prestadorServicoRepository, IRequestContext requestContext, IUnitOfWork unitOfWork)
        {
            _prestadorServicoRepository = prestadorServicoRepository;
            _requestContext = requestContext;
            _unitOfWork = unitOfWork;
        }

        public async Task<List<DTOPrestador>> BuscarPrestadorAsync(DTOPrestador filtro)
        {

            // A code of zero or below is sent to the repository as null, while the name filter is
            // always passed as given.
            var result = await _prestadorServicoRepository.BuscarPrestadorAsync(
               filtro.PsvCod <= 0 ? null : filtro.PsvCod, filtro.PsvNome);

            return PsvDTOPrestador.ToDtoList(result);
        }

        public async Task<DTOPrestador> CadastrarPrestadorAsync(DTOPrestador prestador)
        {

            var entity = PsvDTOPrestador.ToEntity(prestador);

            var result = await _prestadorServicoRepository.CadastrarPrestadorAsync(entity);

            // The repository result is mapped back only after the commit has completed.
            await _unitOfWork.CommitAsync();

            return PsvDTOPrestador.ToDto(result);
        }

        public async Task<List<DTOEspecialidadeMedica>> BuscarEspecialidadeAsync(int prestador)
        {
            return await _prestadorServicoRepository.BuscarEspecialidade(prestador);
        }

        public async Task<List<DTOExames>> BuscarExamesFavoritosAsync()
        {
            // Favorites are read for the login in the claims, not for a provider code passed by
            // the caller.
            var usrLogin = _requestContext.ClaimSmart.Usuario;
            return ExmDTOExames.ToDtoList(await _prestadorServicoRepository.BuscarExamesFavoritosAsync(usrLogin));
        }

        public async Task SalvarExamesFavoritoAsync(DTOExames exame)
        {

            // 1. Extrair o login do token (claims)
            var usrLogin = _requestContext.ClaimSmart.Usuario;

            // 2. Tenta buscar um favorito existente
            var existente = await _prestadorServicoRepository.BuscarExameFavoritoExistenteAsync(exame.ExmCod, usrLogin);

            // Saving works as a toggle: an exam already in the user's favorites is removed, and
            // otherwise it is added.
            if (existente != null)
            {
                // → Já existe: remover
                await _prestadorServicoRepository.RemoverExameFavoritoAsync(existente);
                await _unitOfWork.CommitAsync();
                return;
            }

            // 3. Não existe: buscar o usuário com psv
            var usuario = await _prestadorServicoRepository.BuscarUsuarioPorLoginAsync(usrLogin);

            // The favorite is tied to the user's provider code; when the user has no provider,
            // GetValueOrDefault stores 0.
            var exf = new Domain.Entities.Exf
            {
                ExfPsvCod = usuario.UsrPsv.GetValueOrDefault(),
                ExfExmCod = exame.ExmCod
            };

            // 4. Adicionar novo favorito
            await _prestadorServicoRepository.AdicionarExameFavoritoAsync(exf);
            await _unitOfWork.CommitAsync();

        }
        public async Task<List<DTOPrestadorListaPendencias>> BuscarPendenciasPrestadorAsync(
                                         int pacReg, int psvCod, string rclAss, string smkCod, string dataInicial, string dataFinal, string rclStatus)
        {
            // All filters, including the date strings, go to the repository unchanged and its list
            // is returned as is.
            var result = await _prestadorServicoRepository.BuscarPendenciasPrestadorAsync(
                 pacReg, psvCod, rclAss, smkCod, dataInicial, dataFinal, rclStatus);

            return result;
        }


    }
}
