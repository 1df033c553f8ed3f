/*
 * Supplies vital-sign data: readings filtered through a DTOControleSinaisVitais argument, a
 * history by patient and admission, the dynamic tabs, and their attributes per SMK code. It also
 * gives an attribute's type and qualifiers by descriptor and attribute number, and the position
 * and height options.
 */
using Smart.Application.DTO.ControleSinaisVitais;

namespace Smart.Application.Interfaces.Repositories;

public interface IControleSinaisVitaisRepository
{
	/// <summary>
	/// Takes the same DTO type that it returns in the list.
	/// </summary>
	Task<List<DTOControleSinaisVitais>> BuscarSinaisVitais(DTOControleSinaisVitais ctl);
	Task<List<DTOControleSinaisVitaisHistorico>> BuscarHistoricoSinaisVitais(int a_nPacReg, int a_nHspNum);
	Task<List<DtoSmkControleSinais>> BuscarAbasControleSinaisDinamicasAsync();
	Task<List<DtoAtrDicDscControleSinaisVitais>> AtrDicDscControleSinaisVitaisAsync(string smkCod);
	Task<string?> BuscarTipoAtributoAsync(int dscCod, int atrNum);
	Task<List<DTOControleSinaisVitaisQualificador>> BuscarDTOControleSinaisVitaisQualificador(int dscCod, int atrNum);
	Task<List<DTOPosAltRes>> ListarPosicaoAlturaAsync();
}
