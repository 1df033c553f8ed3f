namespace Smart.Application.Interfaces.Repositories;

public interface ICrcRepository
{
	/// <summary>
	/// Lista os hashes CRC (SMK_CRCFIELDS) de templates marcados como confiáveis
	/// (IND_BLOQ='N'). Usado pra popular a whitelist CRC do validador de alta.
	/// </summary>
	Task<HashSet<string>> ListarHashesConfiaveisAsync();
}
