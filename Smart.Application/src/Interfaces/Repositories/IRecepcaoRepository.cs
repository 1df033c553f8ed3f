/*
 * Declares reads of recepcao lists, a Str by code, motive lists and per-login print configuration,
 * plus one configuration write.
 */
using Smart.Application.DTO.Motivo;
using Smart.Application.DTO.Recepcao;
using Smart.Application.DTO.Usuario;
using Smart.Domain.Entities;


namespace Smart.Application.Interfaces.Repositories;

public interface IRecepcaoRepository
{
    Task<List<DTORecepcao>> BuscarRecepcao(DTORecepcao str, string busca);
    Task<List<DTORecepcao>> BuscarRecepcaoPorUsuario(string login);
    Task<Str?> BuscarUnidadeSetor(string strCod);
    Task<bool> VerificaSistemaS();
    Task<List<DTOMotivos>> BuscaMotivos(string motTipo);
    Task<DTOConfigImpressao?> BuscaConfiguracao(string usrLogin);
    /// <summary>
    /// Returns the updated configuration as nullable, so null is a possible reply.
    /// </summary>
    Task<DTOConfigImpressao?> AtualizaConfiguracao(DTOConfigImpressao impressao);
}
