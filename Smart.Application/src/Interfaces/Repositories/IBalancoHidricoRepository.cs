/*
 * Declares data access for fluid balance: queries of records, invasive procedures, signs and table
 * views by patient and admission (the last two within a dtIni–dtFin window), writes and lookups of
 * Bhd rows, BhdFech closings, Pit and Ctl maintenance, and reference lists. Atualizar, UpdatePit,
 * RemoverPit and UpdateCtl return void rather than a Task, so callers cannot await them.
 */
using Smart.Application.DTO.Bulario;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IBalancoHidricoRepository
{
	Task<List<DTOBalancoHidricoRegistro>> BuscarBalancoHidricoRegistro(int pac_reg, int hsp_num);
	Task<List<DTOProcInvasivo>> BuscarProcInvasivo(int pac_reg, int hsp_num);

	Task<List<DTOBalancoSinaisBh>> BuscarBalancoHidricoSinaisBh(int pac_reg, int hsp_num, DateTime dtIni, DateTime dtFin);
	Task<List<DTOBalancoHidricoTabela>> BuscarBalancoHidricoTabela(int pac_reg, int hsp_num, DateTime dtIni, DateTime dtFin);
	Task GravarBalancoHidrico(Bhd entity);
	Task AtualizarBalancoHidrico(Bhd entity);
	/// <summary>
	/// dthr is nullable here, though BuscarPorChave needs a value; the outcome comes back as a
	/// bool.
	/// </summary>
	Task<bool> DeletarBalancoHidrico(int pac, int hsp, string liq, DateTime? dthr);
	Task<Bhd?> BuscarPorChave(int pac, int hsp, string liq, DateTime dthr);
	Task<List<Bhd>> ObterRegistrosParaFechamento(int pac, int hsp);
	Task<BhdFech?> ObterFechamento(int pac, int hsp, DateTime? dataFech);
	Task<bool> ExisteFechamentoPosteriorAtivo(int pac, int hsp, DateTime? dataFech);
	Task InserirAsync(BhdFech entity);
	void Atualizar(BhdFech entity);

	Task AddPitAsync(Pit entity);
	Task<Pit?> GetByIdPitAsync(int id, short hspNum, int pitNum);
	void UpdatePit(Pit entity);
	void RemoverPit(Pit entity);
	Task AddCtlAsync(Ctl entity);
	Task<Ctl?> GetByIdCtlAsync(int pac, short hsp, DateTime dthr);
	void UpdateCtl(Ctl entity);
	/// <summary>
	/// Call this before AddPitAsync to get the pitNum for a new Pit; hspNum is short here, as in
	/// GetByIdPitAsync and GetByIdCtlAsync, while the Bhd members take int.
	/// </summary>
	Task<int> ProximoPitNumAsync(int pacReg, short hspNum);
	Task<List<Smart.Application.DTO.ControleSinaisVitais.DTOAdpCcih>> BuscarAdpCcihAsync();
	Task<List<Smart.Application.DTO.ControleSinaisVitais.DTOSit>> BuscarSitiosAtivosAsync();
	Task<List<Smart.Application.DTO.Setor.DTOStr>> BuscarSetoresProdutivosAsync();
	Task<List<Smart.Application.DTO.ControleSinaisVitais.DTOLeito>> BuscarLeitosAsync();
	Task<List<Smart.Application.DTO.BalancoHidrico.DTOLiquido>> BuscarLiquidosAsync();
	Task<List<DateTime>> BuscarDatasBalancoAsync(int pac, int hsp);
}
