using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

/// <summary>
/// Repositório do controle de acesso (VerificaFuncionalidade do Node).
/// Responsabilidade: apenas leitura de entidades — toda lógica de
/// decisão fica no service.
/// </summary>
public interface IControleDeAcessoRepository
{
	/// <summary>
	/// Every lookup returns null when nothing is found; access decisions belong to the caller.
	/// </summary>
	Task<Usr?> BuscarUsrPorLoginAsync(string login);
	Task<Acs?> BuscarAcsPorFncCodAsync(string fncCod);
	Task<Uaf?> BuscarUafPorFncCodAsync(string fncCod);
	Task<Fnc?> BuscarFncPorCodAsync(string fncCod);
	Task<Grp?> BuscarGrpPorCodAsync(string grpCod);
	/// <summary>
	/// Membership is checked at the given access level acsNivel.
	/// </summary>
	Task<Usg?> BuscarUsgPorLoginEGrpAsync(string login, string grpCod, string acsNivel);
	Task<bool> UsuarioPossuiGrupoAdicionalAsync(string login, string grpCod);
	/// <summary>
	/// Create, view and alter flags for a function and group pair; null when no row exists.
	/// </summary>
	Task<(string AcsFncCod, string AcsGrpCod, string AcsNivel)?> BuscarAcsPorFncCodEGrpAsync(
		string fncCod, string grpCod);
	Task<List<Uaf>> BuscarUafPorFncCodELoginAsync(string fncCod, string login, string indAcesso);
}
