using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Application.DTO.OrdemDeServico;

namespace Smart.Application.Interfaces.Repositories
{
    /// <summary>Abstração do acesso a dados do fluxo "Abrir / Manter OS". A implementação
    /// (em Smart.Data) apenas monta as consultas LINQ e devolve entidades do Domain — toda
    /// regra de negócio (validações, montagem do response, códigos internos) permanece na
    /// Application, que faz o mapeamento para os Response.</summary>
    public interface IOrdemServicoRepository
    {
        // -------- Consultas (retornam tuplas Domain+apoio para a Application montar o response) --------

        /// <summary>OS pesquisadas pelo nº. da OS. Tupla: (Osm, PacNome).</summary>
        Task<List<(Osm osm, string pacNome)>> BuscarOsmComPacAsync(DTONovaOs filtro);

        /// <summary>Histórico de OS do paciente paginado.</summary>
        Task<DTOHistoricoOsPaginado> ObterHistoricoPacientePaginadoAsync(int pacReg, int page, int pageSize,
            System.DateTime? dtIni, System.DateTime? dtFin);

        /// <summary>
        /// Tuple elements are unnamed, so callers depend on positional order; inserting or
        /// reordering a field silently shifts meaning for every caller.
        /// </summary>
        Task<(string? OsmCnv, string? OsmLibPag, short? OsmHspNum, string? OsmStatus, string? OsmProc, int OsmPac)?> BuscarOsmInfoPagamentoAsync(short osmSerie, int osmNum);
        /// <summary>
        /// Same positional tuple risk: the DateTime is the fourth element.
        /// </summary>
        Task<(string? OsmAtend, string? OsmCidCod, string? OsmCtleCnv, DateTime OsmDthr, string? OsmSusGrupoAtende, string? OsmSusTipoAtende)?> BuscarOsmDadosValidadorSusAsync(short osmSerie, int osmNum);

        /// <summary>OSM por chave composta.</summary>
        Task<Osm?> BuscarOsmAsync(short osmSerie, int osmNum);

        /// <summary>CTH por chave composta.</summary>
        Task<Cth?> BuscarCthAsync(int pacReg, int? cthNum, short? hspNum);

        /// <summary>SMM da OS com nome do prestador. Tupla: (Smm, PrestadorNome).</summary>
        Task<List<(Smm smm, string smkRot)>> BuscarSmmComSmkRotAsync(short? osmSerie, int? osmNum);

        /// <summary>SMM por chave composta. Tupla: (Smm, Osm).</summary>
        Task<(Smm smm, Osm osm)?> BuscarSmmAsync(short osmSerie, int osmNum, int smmNum);

        /// <summary>Lista completa das SMM da OS.</summary>
        Task<List<Smm>> BuscarSmmPorOsAsync(short osmSerie, int osmNum);

        /// <summary>Próximo número de SMM (MAX(SMM_NUM)+1) da OS.</summary>
        Task<int> ObterProximoSmmNumAsync(short osmSerie, int osmNum);

        /// <summary>Verifica existência de qualquer SMM ATIVA da OS.</summary>
        Task<bool> ExisteSmmAtivoAsync(short osmSerie, int osmNum);

        /// <summary>
        /// Keyed only by osmNum without a series, unlike most service-order lookups; numbers
        /// repeated across series are not told apart here.
        /// </summary>
        Task<decimal> SomarDepositosAsync(int osmNum);

        /// <summary>
        /// Also keyed by osmNum alone.
        /// </summary>
        Task<string?> BuscarStatusOrcamentoAsync(int osmNum);

        Task<string?> BuscarDiligenciamentoAsync(int pacReg, short? osmSerie, int? osmNum);

        /// <summary>
        /// The parameter is spelled SmmNum with a capital letter; named arguments must match that
        /// spelling.
        /// </summary>
        Task<string?> BuscarDiligenciamentoLaudoAsync(short? osmSerie, int? osmNum, int SmmNum);

        // ------------------------- responses específicos -------------------------
        Task<Smk?> BuscarSmkAsync(string smkCod, string smkTpCod);
        /// <summary>
        /// Lookup by SMK code plus free-text observation; a null result means no matching sample
        /// code.
        /// </summary>
        Task<string?> BuscarAmoCodPorSmkEObsAsync(string smkCod, string obs);
        Task<string?> BuscarAmostraPorCodigoExternoOuInternoAsync(string AmoCod);
        Task<Ctf?> BuscarCtfAsync(string CtfCod, string CtfTipo);
        Task<Cfg?> BuscarCfgAsync();
        Task<string?> BuscarEmpTissVersaoAsync(int empCod);
        /// <summary>
        /// Scoped to one SMM, the triple (osmSerie, osmNum, smmNum).
        /// </summary>
        Task<bool> ExisteGlosaInternaAsync(short osmSerie, int osmNum, int smmNum);
        /// <summary>
        /// smmNumAtual excludes the current SMM from the check; smmMedAtual may be null.
        /// </summary>
        Task<bool> ExisteOutroMedicoNaMesmaOsAsync(short osmSerie, int osmNum, int smmNumAtual, int? smmMedAtual);
        Task<string?> BuscarStrTipoAtendeAsync(string strCod);
        Task<bool> ExisteStrAsync(string strCod);
        Task<Pac?> BuscarPacPorRegAsync(int pacReg);
        /// <summary>
        /// hspNum is int here, while the OS and location lookups take short.
        /// </summary>
        Task<Hsp?> BuscarHspAsync(int pacReg, int hspNum);
        Task<string?> BuscarCnvCamposObrigOSAsync(string cnvCod);
        Task<bool> ExisteAcsFncCodAsync(string fncCod);
        /// <summary>
        /// Null when the OS has no billing protocol.
        /// </summary>
        Task<(int HspSerie, int HspNum)?> BuscarProtocoloFaturamentoAsync(short osmSerie, int osmNum);
        /// <summary>
        /// osmSerie is int here, unlike the short used by the other OS lookups.
        /// </summary>
        Task<(int FpcSerie, int FpcNum, DateTime FpcDthr)?> BuscarFpcPorOsmAsync(int osmSerie, int osmNum);

        /// <summary>Profissional do RCL (PSV + PAC). Tupla: (Rcl, Psv, Pac).</summary>
        Task<(Rcl rcl, Psv lab, Pac pac)?> BuscarRclComPsvPacAsync(int rclPac, string rclCod, System.DateTime rclDthr, string rclTpcod);

        /// <summary>RCL da SMM atual.</summary>
        Task<Rcl?> BuscarRclComSmmAsync(short osmSerie, int osmNum, int smmNum, string smkCod, string smkTipo);

        // -------- Escrita (SaveChanges efetivo na Application, dentro da mesma DbContext) --------

        /// <summary>Adiciona uma entidade OSM ao change tracker (o SaveChanges é controlado pela Application).</summary>
        void AdicionarOsm(Smart.Domain.Entities.Osm osm);

        /// <summary>Atualiza SUS_GRUPO_ATENDE / SUS_TIPO_ATENDE da OSM existente.</summary>
        Task AtualizarOsmSusGrupoTipoAsync(short osmSerie, int osmNum, string osmSusGrupoAtende, string osmSusTipoAtende);

        /// <summary>Cancela a OS.</summary>
        Task CancelarOsmAsync(short osmSerie, int osmNum);

        /// <summary>Adiciona uma entidade SMM ao change tracker (o SaveChanges é controlado pela Application).</summary>
        void AdicionarSmm(Smart.Domain.Entities.Smm smm);

        /// <summary>Atualiza SMM existente.</summary>
        Task AtualizarSmmAsync(DTONovaSmm smm);

        /// <summary>Cancela a SMM.</summary>
        Task CancelarSmmAsync(short osmSerie, int osmNum, int smmNum, string motivo, System.DateTime dataAlteracao, string usuario);

        /// <summary>Atualiza SMM_MED (médico responsável) na SMM existente.</summary>
        Task<bool> AtualizarSmmMedAsync(short osmSerie, int osmNum, int smmNum, int novoRclMed);
    }
}
