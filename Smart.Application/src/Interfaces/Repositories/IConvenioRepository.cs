/*
 * Looks up Cnv by filters, employer code or code, and the related Str, Hsp (by number, or the most
 * recent active one for a patient) and Pac; each single lookup may return null.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IConvenioRepository
{
	Task<List<Cnv>> BuscarCnvsComFiltrosAsync(string cnvCod, string cnvNome);
	Task<Str?> BuscarStrPorCodAsync(string strCod);
	Task<Cnv?> BuscarCnvPorEmpCodAsync(int empCod);
	Task<Cnv?> BuscarCnvPorCodAsync(string cnvCod);
	Task<Hsp?> BuscarHspPorNumAsync(int pacReg, short hspNum);
	Task<Hsp?> BuscarHspAtivaMaisRecentePorPacienteAsync(int pacReg);
	Task<Pac?> BuscarPacPorRegAsync(int pacReg);
}
