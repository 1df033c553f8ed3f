/*
 * Hands each request directly to IRecepcaoRepository: every method awaits the matching repository
 * call and returns its result unchanged. This layer does no validation, caching or mapping, so any
 * handling of empty logins, codes or search text belongs to the repository.
 */
using Smart.Application.DTO.Motivo;
using Smart.Application.DTO.Recepcao;
using Smart.Application.DTO.Usuario;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Usuario;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Atendimento
{
    public sealed class RecepcaoService 
    {
        private readonly IRecepcaoRepository _recepcaoRepository;
        public RecepcaoService(IRecepcaoRepository recepcaoRepository)
        {
            _recepcaoRepository = recepcaoRepository;
        }

        /// <summary>
        /// The busca text goes to the repository along with the DTO, untouched.
        /// </summary>
        public async Task<List<DTORecepcao>> BuscarRecepcaoAsync(DTORecepcao str, string busca)
        {
            return await _recepcaoRepository.BuscarRecepcao(str, busca);
        }

        public async Task<List<DTORecepcao>> BuscarRecepcaoPorUsuarioAsync(string login)
        {
            return await _recepcaoRepository.BuscarRecepcaoPorUsuario(login);
        }
        /// <summary>
        /// Returns the Str entity itself rather than a DTO, and a null result passes through to the
        /// caller.
        /// </summary>
        public async Task<Str?> BuscarUnidadeSetorAsync(string strCod)
        {
            return await _recepcaoRepository.BuscarUnidadeSetor(strCod);
        }

        public async Task<bool> VerificaSistemaSAsync()
        {
            return await _recepcaoRepository.VerificaSistemaS();
        }
        public async Task<List<DTOMotivos>> BuscaMotivosAsync(string motTipo)
        {
            return await _recepcaoRepository.BuscaMotivos(motTipo);
        }
        public async Task<DTOConfigImpressao?> BuscaConfiguracaoAsync(string usrLogin)
        {
            return await _recepcaoRepository.BuscaConfiguracao(usrLogin);
        }

        /// <summary>
        /// The caller receives the repository's returned configuration, which may be null, not the
        /// object that was passed in.
        /// </summary>
        public async Task<DTOConfigImpressao?> AtualizaConfiguracaoAsync(DTOConfigImpressao impressao)
        {
            return await _recepcaoRepository.AtualizaConfiguracao(impressao);
        }
    }
}
