/*
 * Reads descriptor data for templates and reports: Cab rows by type, banda, name and sector in
 * several combinations, and counts of matching Cab rows. It also reads an Rcl with its SMK, OSM,
 * HSP and LOC context, RET numbers and headers, and descriptor attributes and texts. Most
 * parameters are nullable, and most single lookups return null or a small tuple rather than an
 * entity.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IDescritorRepository
{
	/// <summary>
	/// Returns a non-nullable String for a descriptor id, patient, SMK type and code, item time and
	/// admission; itemDthr alone may be null.
	/// </summary>
	Task<String> ObterDce(int dceId, int pacReg, string smkTipo, string smkCod, DateTime? itemDthr, int hspNum);
	Task<List<Cab>> BuscarCabsPorStrCodETipoAsync(string strCod, string tipoRegistro);
	Task<string?> BuscarCabTextoAsync(string? osmAtend, string? cabNome, string? setorExec, string tipo);
	Task<Rcl?> BuscarRclPorChaveAsync(int? rclPac, string? rclTpcod, string? rclCod, DateTime? rclDthr);
	Task<string?> BuscarSmkLdPorCodETipoAsync(string? smkCod, string? smkTipo);
	Task<string?> BuscarOsmAtendPorSerieENumAsync(short? osmSerie, int? osmNum);
	/// <summary>
	/// Takes an array of types where ContarCabsPorTipoESetoresAsync takes one, and
	/// ContarCabsPorTipoESetoresSemNomeAsync drops cabNome; all three return an int count.
	/// </summary>
	Task<int> ContarCabsPorTiposESetoresAsync(string[] tipos, string[] setores, string cabNome, string banda);
	Task<int> ContarCabsPorTipoESetoresAsync(string tipo, string[] setores, string cabNome, string banda);
	Task<int> ContarCabsPorTipoESetoresSemNomeAsync(string tipo, string[] setores, string banda);
	Task<(string cabTipo, string cabNome, int? pplId)?> BuscarSmkComCabPorCodETipoAsync(
		string? smkCod, string? cabTipo, string? cabBanda);
	Task<string?> BuscarSmmStrPorOsmAsync(short? osmSerie, int? osmNum, int? smmNum);
	Task<string?> BuscarSmkStrPorCodETipoAsync(string? smkCod, string? smkTipo);
	/// <summary>
	/// Shares its four keys with the next four members, which differ only in result: this one gives
	/// a tuple of sector, last change and PPL id; the others give the full Cab, only the PPL id, or
	/// a Cab from the Sup or Exec variant.
	/// </summary>
	Task<(string cabStrCod, DateTime? cabDthrUltAlter, int? cabPplId)?> BuscarCabPorTipoBandaNomeSetorAsync(
		string? cabTipo, string? cabBanda, string? cabNome, string? cabStrCod);
	Task<Cab?> BuscarCabPorTipoBandaNomeSetorCompletoAsync(string? cabTipo, string? cabBanda, string? cabNome, string? cabStrCod);
	Task<int?> BuscarCabPplIdPorTipoBandaNomeSetorAsync(string? cabTipo, string? cabBanda, string? cabNome, string? cabStrCod);
	Task<Cab?> BuscarCabPorTipoBandaNomeSetorSupAsync(string? cabTipo, string? cabBanda, string? cabNome, string? cabStrCod);
	Task<Cab?> BuscarCabPorTipoBandaNomeSetorExecAsync(string? cabTipo, string? cabBanda, string? cabNome, string? cabStrCod);
	Task<string?> BuscarOsmStrPorSerieENumAsync(short? osmSerie, int? osmNum);
	Task<string?> BuscarBroTipoPorOsmAsync(short? osmSerie, int? osmNum);
	/// <summary>
	/// Three-key variants keyed by name or by sector, both returning name, last change time and PPL
	/// id.
	/// </summary>
	Task<(string cabNome, DateTime? cabDthrUltAlter, int? cabPplId)?> BuscarCabPorTipoBandaNomeAsync(string? cabTipo, string? cabBanda, string? cabNome);
	Task<(string cabNome, DateTime? cabDthrUltAlter, int? cabPplId)?> BuscarCabPorTipoBandaSetorAsync(string? cabTipo, string? cabBanda, string? cabStrCod);
	/// <summary>
	/// Highest RET number of the given report (patient, type, code and date-time).
	/// </summary>
	Task<int> BuscarMaxRetNumPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
	Task<String?> BuscarRetCabPorTipoERetNumAsync(string? cabTipo, int retNum);
	/// <summary>
	/// The tuple joins the Rcl's OSM and HSP numbers with its SMK's Cab name and sector.
	/// </summary>
	Task<(int? RclOsm, int? RclHsp, string SmkCabNome, string SmkStr)?> BuscarRclComSmkPorChaveAsync(
		int? rclPac, string? rclTpcod, string? rclCod, DateTime? rclDthr);
	Task<(string HspStrCod, string HspLoc)?> BuscarHspPorPacENumAsync(int? hspPac, int? hspNum);
	Task<string?> BuscarLocStrPorPacECodAsync(int? locPac, string? locCod);
	Task<String?> BuscarCabTextoPorTipoStrCodBandaNomeAsync(string? cabTipo, string? cabStrCod, string? cabBanda, string? cabNome);
	Task<String?> BuscarCabTipoPorNomeSetorBandaAsync(string? cabNome, string? cabStrCod, string? cabBanda);
	/// <summary>
	/// Each tuple gives dscCod, atrNum, atrTipo, atrForm, atrRot and atrFormtab for one attribute
	/// of the SMK code and type.
	/// </summary>
	Task<List<(int dscCod, short atrNum, string atrTipo, string atrForm, string atrRot, string atrFormtab)>>
		BuscarAtributosPorSmkCodETipoAsync(string smkCod, string smkTipo);
	/// <summary>
	/// dtAlter is optional and defaults to null.
	/// </summary>
	Task<string?> ObterTextoDescritor(int dscCod, DateTime? dtAlter = null);
	Task<List<string>> BuscarNomeTemplateCabsPorStrCodETipoAsync(string strCod, string tipoRegistro, string cabBanda);
}
