/*
 * Declares the data-access contract for support-laboratory integration: finding and saving
 * patients, reading service, insurer, sector, price, quotation and holiday data, checking insurer
 * restrictions, storing Rcl rows, and reading results, attributes, methods, samples and labels.
 * Every member returns a Task, single-row lookups use nullable results, and multi-row lookups
 * return a List.
 */
using Smart.Application.DTO.Laboratorio;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Requisicao;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ILabApoioRepository
{
    /// <summary>
    /// Takes prontuario as long, while the other patient keys in this contract are int.
    /// </summary>
    Task AtualizarNppAsync(long prontuario, string prontAlfa);
    /// <summary>
    /// This and the next lookup return DTOPaciente?, so callers must handle a null result; each
    /// also takes a name argument alongside its keys.
    /// </summary>
    Task<DTOPaciente?> BuscarPorRegistroExterno(int tipo, int registro, string nome);
    Task<DTOPaciente?> BuscarPorNpp(int nRegistroOrigem, string sStrExterno, string sNomeTeste);
    Task AtualizarPacienteBasico(int pacReg, DTOPaciente pac);
    /// <summary>
    /// The CPF, RG and NIT lookups share one signature of document, sex, optional birth date and
    /// name.
    /// </summary>
    Task<DTOPaciente?> BuscarPorCpf(string p_sDocumento, string p_sSexo, DateTime? dtDataNascimento, string sNomeTeste);
    Task<DTOPaciente?> BuscarPorRg(string p_sDocumento, string p_sSexo, DateTime? dtDataNascimento, string sNomeTeste);
    Task<DTOPaciente?> BuscarPorNit(string p_sDocumento, string p_sSexo, DateTime? dtDataNascimento, string sNomeTeste);
    Task Update(Pac pac);
    Task Insert(Pac pac);
    Task InsertNpp(Npp npp);
    Task<Cfg?> ObterUfPadraoAsync();
    /// <summary>
    /// Takes the same type-and-code pair as BuscarSmkPorCodigoAsync, and both return a nullable
    /// Smk.
    /// </summary>
    Task<Smk?> BuscarServicosAtivosAsync(string smkTipo, string smkCod);
    Task<Cnv?> BuscarConvenioPorCodigoAsync(string cnvCod);
    Task<Str?> BuscarSetorPorCodigoAsync(string strCod);
    Task<Smk?> BuscarSmkPorCodigoAsync(string smkTipo, string smkCod);
    Task<Pre?> BuscarPrecoCalculoAsync(string smkTipo, string smkCod, string tabServ, string tabMat, string tabBase);
    Task<decimal?> BuscarCotacaoAsync(string moeda, string cnvCod, DateTime data);
    Task<bool> ExisteFeriadoAsync(DateTime data, string setorReq);
    /// <summary>
    /// Takes eleven positional filters; psvCod and idade are long, and data is a non-nullable date.
    /// </summary>
    Task<List<LabApoioRestricaoConvenio>> BuscarRestricoesConvenioAsync(string cnvCod, string smkTipo, string smkCod, string plano, long psvCod, string ctfCod, string setorSolic, long idade, string ltaCod, string atend, DateTime data);
    Task<string?> ObterDceAsync(int dceId, int pacReg,string smkTipo, string smkCod, DateTime? itemDthr, int hspNum, string login);
    Task AdicionarRclAsync(Rcl rcl);
    Task<List<DTOResultadoConsulta>> BuscarResultadoCompletoAsync(int osmSerie, int osmNum, string osmStr);
    Task<List<DTOAtributoResultado>> BuscarAtributosAsync(string codSmk);
    Task<string?> ObterConvenioPorStrAsync(string strCod);
    Task<int?> BuscarMetodoPadraoAsync(int dscCod, int atrNum);
    /// <summary>
    /// Returns a named tuple whose two parts may each be null.
    /// </summary>
    Task<(string? AbrvMet, string? TPC)> BuscarMetodoAsync(int dscCod, int atrNum, int metCod);
    Task<DateTime?> BuscarUltimaAlteracaoAsync(string codExame);
    /// <summary>
    /// Takes osmSerie as short, while BuscarResultadoCompletoAsync takes it as int.
    /// </summary>
    Task<DateTime?> BuscarDataHoraOsAsync(short osmSerie, int osmNum);
    Task<List<LabApoioAmostraServico>> BuscarAmostrasServicoAsync(string smkTipo, string smkCod);
    Task<bool> ExisteEtiquetaValidaAsync(string etiCod, string smkTipo, string smkCod);
    Task<LabApoioEtiqueta?> BuscarEtiquetaAsync(string etiCod);
    /// <summary>
    /// filtrarCodAmostraIni defaults to true, so omitting it passes true.
    /// </summary>
    Task<string?> BuscarCodAmostraExistenteAsync(short osmSerie, int osmNum, string etiCod, string amoCod, string obsAmo, bool filtrarCodAmostraIni = true);
    Task<(string? Serie, string? Indicador)> BuscarImportacaoEtiquetaOsAsync(short osmSerie, int osmNum);
    Task<string?> BuscarCodigoClienteMw20Async();
}
