/*
 * Declares data access for Pex records and the lookups around them, with every key passed as a
 * plain value. Exs rows belong to a Pex through the pair pexPac and pexDthr. Smm, Rcl and Gih rows
 * are reached through osmSerie and osmNum, and Smk data through smkTipo and smkCod. Reads and the
 * key-based updates are asynchronous, while the Adicionar, Atualizar and Remover members that take
 * an entity are synchronous and return nothing.
 */
using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.RCL;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IPedidoExameRepository
{
    /// <summary>
    /// Returns null when no Pex has this pexPac and pexDthr; the Exs lookups below take the same
    /// pair.
    /// </summary>
    Task<Pex?> BuscarPexPorChaveAsync(int pexPac, DateTime pexDthr);
    Task<List<Pex>> BuscarPexFiltradoAsync(DTOPedidoExame filtro);
    /// <summary>
    /// Both date bounds are nullable, and page with pageSize pick the slice returned in the paged
    /// DTO.
    /// </summary>
    Task<DTOHistoricoPedidoExamePaginado> ObterHistoricoPacientePaginadoAsync(int pacReg, int page, int pageSize, DateTime? dtIni, DateTime? dtFin);
    Task<List<Exs>> BuscarExsPorPexAsync(int pexPac, DateTime pexDthr);
    /// <summary>
    /// Returns the highest Exs item id under one Pex as a plain int, with no null case in its type.
    /// </summary>
    Task<int> BuscarMaxExsItemIdAsync(int pexPac, DateTime pexDthr);
    Task<Exs?> BuscarExsPorChaveAsync(int pexPac, DateTime pexDthr, decimal exmCod);
    /// <summary>
    /// Adds itemId to the key of BuscarExsPorChaveAsync; the next member drops exmCod and returns a
    /// list for one item id.
    /// </summary>
    Task<Exs?> BuscarExsPorItemIdAsync(int pexPac, DateTime pexDthr, decimal exmCod, int itemId);
    Task<List<Exs>> BuscarExsPorPexItemIdAsync(int pexPac, DateTime pexDthr, int itemId);
    Task<Exm?> BuscarExmPorCodAsync(decimal exmCod);
    Task<bool> VerificarExmStrBloqueiaOsAsync(decimal exmCod, string strSolic);
    Task<List<DTOExames>> BuscarExamesFiltradoAsync(DTOExames filtro);
    Task<List<DTOExames>> BuscarExamesMarcacaoAsync(DTOExames filtro);
    Task<List<DTOExames>> BuscarExamesPorCodigoConvenioAsync(string codConv, string cnvTab, string cnvBase);
    /// <summary>
    /// Takes no arguments and returns a nullable int, so null is a possible answer apart from any
    /// code.
    /// </summary>
    Task<int?> BuscarExameAvulsoAsync();
    Task<decimal> BuscarMaxExmCodAsync();
    Task<string?> BuscarHspTratIntAsync(int pacReg, short hspNum);
    Task<string?> BuscarHspTratIntAtivaAsync(int pacReg);
    Task<string?> BuscarCfgCnvPrtAsync();
    Task<Osm?> BuscarOsmPorPacHspAsync(int pacReg, short hspNum);
    Task<Osm?> BuscarOsmPorSerieNumAsync(short osmSerie, int osmNum);
    Task<Psv?> BuscarPsvPorUsrLoginAsync(string usrLogin);
    Task<string?> BuscarPsvNomeAsync(int psvCod);
    Task<Psv?> BuscarPsvPorCodAsync(int psvCod);
    Task<Pac?> BuscarPacPorRegAsync(int pacReg);
    Task<int> BuscarMaxSmmNumAsync(short osmSerie, int osmNum);
    /// <summary>
    /// Has the same signature as BuscarSmmPorOsAsync; both take the osmSerie and osmNum pair that
    /// also keys the Osm, Rcl and Gih lookups.
    /// </summary>
    Task<List<Smm>> BuscarSmmParaCancelamentoAsync(short osmSerie, int osmNum);
    Task<List<Smm>> BuscarSmmPorOsAsync(short osmSerie, int osmNum);
    Task<List<Rcl>> BuscarRclPorOsmAsync(short osmSerie, int osmNum);
    Task<DTORegistroClinico?> BuscarRclPexAsync(DTOItemExame itemPedido);
    Task<PexRcl?> BuscarPexRclAsync(int pexPac, DateTime pexDthr, int itemId);
    Task<List<Gih>> BuscarGihParaRemoverAsync(short osmSerie, int osmNum);
    /// <summary>
    /// grpDestino defaults to null, so callers may pass only strCod.
    /// </summary>
    Task<List<string>> BuscarUsrsParaMsgAutoAsync(string strCod, string? grpDestino = null);
    Task<string?> BuscarSetorExecPorSmkAsync(string smkTipo, string smkCod);
    Task<string?> BuscarCodigoConvenioPorSmkAsync(string smkTipo, string smkCod, string cnvTab, string cnvTabm, string cnvBase);
    Task<bool> VerificarSmkInternNaoAsync(string smkTipo, string smkCod);
    Task<string?> BuscarTipoAtendeDoSmkAsync(string smkTipo, string smkCod);
    Task<bool> ExisteSmkAsync(string smkTipo, string smkCod);
    Task<string?> BuscarCtfCodDoSmkAsync(string smkTipo, string smkCod);
    Task<List<Fdl>> BuscarPastasExamesAsync(string usrLogin);
    Task<List<DTOBusResumo>> BuscarIntervalosAsync();
    Task<List<DTOItemExame>> BuscarItemExamesAsync(Pex pedido);
    /// <summary>
    /// These writers take entities and return void rather than a Task, so none reports whether a
    /// row was written.
    /// </summary>
    void AdicionarPex(Pex pex);
    void AtualizarPex(Pex pex);
    void AdicionarExs(Exs exs);
    void AtualizarExs(Exs exs);
    void RemoverExs(Exs exs);
    void AdicionarExm(Exm exm);
    void AdicionarOdontoPex(OdontoPex odontoPex);
    void AdicionarSmm(Smm smm);
    void AtualizarSmm(Smm smm);
    void AtualizarOsm(Osm osm);
    void RemoverOsm(Osm osm);
    void AtualizarRcl(Rcl rcl);
    /// <summary>
    /// Accepts any sequence of Gih, such as the list BuscarGihParaRemoverAsync returns.
    /// </summary>
    void RemoverGihRange(IEnumerable<Gih> gihs);
    Task<string?> BuscarCtfCategPorSmkAsync(string smkTipo, string smkCod);
    Task<ExmVar?> BuscarVarianteNaoComplAsync(decimal exmCod, string obs);
    Task<ExmVar?> BuscarVarianteComplAsync(decimal exmCod, string obsToken);
    Task<bool> ExisteVarianteComplAsync(decimal exmCod);
    Task<List<ExmVar>> BuscarVariacoesExameAsync(decimal exmCod);
    Task<ExmInc?> BuscarIncrementoPorQtAsync(decimal exmCod, int qt);
    Task<bool> ExisteIncrementoAsync(decimal exmCod);
    Task<bool> ExisteComponenteAsync(string smkCodPai, string smkCodFilho);
    Task<string?> BuscarAmoCodPorSmkEObsAsync(string smkCod, string obs);
    Task<string?> BuscarClassificacaoRiscoNomeAsync(int pacReg, DateTime pexDthr);
    Task ConfirmarAgmPorPexAsync(int pacReg, DateTime pexDthr);
    Task<bool> ExisteRclComDthrAsync(int pacReg, string smkCod, DateTime dthr);
    Task AtualizarRclColetaAsync(short osmSerie, int osmNum, int smmNum, int pacReg, string smkCod, DateTime dtColeta);
    Task AtualizarSmmDthrExecColetaAsync(short osmSerie, int osmNum);
    Task AjustarRclDthrColetaAsync(int pacReg, short osmSerie, int osmNum);
    /// <summary>
    /// Each tuple holds a nullable hsp, the tap code and a nullable Osm pair; GetExsGuidesAsync
    /// returns the same shape under shorter names.
    /// </summary>
    Task<List<(short? ExsPexHsp, string ExsTapCod, short? ExsPexOsmSerie, int? ExsPexOsmNum)>> BuscarExsTapCodDistintosAsync(int pexPac, DateTime pexDthr);
    Task<List<(short? hsp, string ts, short? serie, int? num)>> GetExsGuidesAsync(int pexPac, DateTime pexDthr);
    Task<bool> ExisteProtocoloAtivoAsync(int pacReg, int? hspNum, string tapCod);
    Task<int?> BuscarTapDuracaoAsync(string tapCod);
    void AdicionarApp(App app);
    Task<int?> BuscarExmEPsvFilaAsync(decimal exmCod, string strSolic);
    Task<List<int>> BuscarFilaPsvDistintosNaoGeraOsAsync(int pexPac, DateTime pexDthr, string strSolic);
    Task<bool> VerificarPacienteNaFilaAsync(int pacReg, int psvCod, DateTime dtIni, DateTime dtFim);
    Task<decimal> BuscarMaxFleOrdemAsync(int psvCod, DateTime dtIni, DateTime dtFim);
    void AdicionarFle(Fle fle);
    Task AtualizarFleStatusProcAsync(int pacReg, DateTime dtIni, DateTime dtFim);
    Task AtualizarFleStatusTriagemAsync(int pacReg, DateTime dtIni, DateTime dtFim);
    Task AtualizarFleDthrChegadaAsync(int pacReg, short osmSerie, int osmNum, int smmNum, DateTime dtColeta);
    /// <summary>
    /// Each tuple pairs a Pex with PsvCod and nullable PsvCodCpe, PsvTitulacao and PsvNome; both
    /// date bounds may be null.
    /// </summary>
    Task<List<(Pex Pex, int PsvCod, string? PsvCodCpe, string? PsvTitulacao, string? PsvNome)>> BuscarPexsComPsvAsync(int pacReg, DateTime? dthrInicio, DateTime? dthrFim);
    Task<List<(Exs Exs, string? Nome, string? SmkRot, string? SmkCod)>> BuscarExsComExmPorPexAsync(int pexPac, DateTime pexDthr);

    Task<List<Pex>> GetPedidoExameAsync(DTOPedidoExame filtro);
    /// <summary>
    /// Unlike BuscarPexsComPsvAsync, this tuple types PsvNome and PsvTrat as non-nullable strings
    /// and adds PsvTipo.
    /// </summary>
    Task<List<(Pex Pex, string PsvNome, string PsvTrat, int PsvCod, string PsvTipo)>> GetPedidosByPacAsync(int pacReg, DateTime? dthrInicio, DateTime? dthrFim);
    Task<List<DTOItemExame>> GetItensByPedidoExameAsync(Pex pedido);
    /// <summary>
    /// Same parameters and return type as BuscarIncrementoPorQtAsync.
    /// </summary>
    Task<ExmInc?> GetExmIncByExmCodQtAsync(decimal exmCod, int qt);
}
