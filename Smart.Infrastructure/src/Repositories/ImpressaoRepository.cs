/*
 * Provides the lookups and the few updates that the printing code needs, using Entity Framework
 * Core over the injected SmartDbContext. Most methods are single read-only queries that fetch by
 * key, return null or an empty list when nothing matches, and convert join results to value tuples
 * once they are in memory. The two Atualizar methods are the only writers: they load tracked
 * entities, copy the options that were supplied, and then await IUnitOfWork.CommitAsync.
 * BuscarDadosTissAsync runs many queries in sequence, each using earlier results, and builds one
 * nested tuple from them; it calls BuscarPlanoPacienteAsync. BuscarCdgEmCaxAsync is the only
 * method that queries a separate context, built from a Cax row.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Impressao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Except in the two Atualizar methods, every query uses AsNoTracking, so the entities returned
    /// are detached and changing them saves nothing.
    /// </summary>
    public class ImpressaoRepository : IImpressaoRepository
    {
        /// <summary>
        /// Queried by every method except BuscarCdgEmCaxAsync; the Atualizar methods change
        /// entities loaded through it before committing.
        /// </summary>
        private readonly SmartDbContext _context;
        /// <summary>
        /// Used only to commit the changes at the end of AtualizarOsmTissDadosAsync and
        /// AtualizarPexTissDadosAsync.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Its ClaimSmart.Unidade is parsed as a company code in BuscarDadosTissAsync.
        /// </summary>
        private readonly IRequestContext _requestContext;
        /// <summary>
        /// Only _tipoBanco is read, when BuscarCdgEmCaxAsync builds its connection.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;
        public ImpressaoRepository(SmartDbContext context, IUnitOfWork unitOfWork, IRequestContext requestContext, InfoBancoService infoBancoService )
        {
            _context = context;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _infoBancoService = infoBancoService;
        }
        /// <summary>
        /// All four fields must match. There is no ordering, so if several rows match,
        /// FirstOrDefaultAsync takes whichever the database returns first.
        /// </summary>
        public async Task<Rcl?> BuscarRclParaNexoDataAsync(int rclPac, string rclCod, string rclTpcod, DateTime rclDthr)
        {
            return await _context.Rcls
               .AsNoTracking()
               .Where(x => x.RclPac == rclPac && x.RclCod == rclCod && x.RclTpcod == rclTpcod && x.RclDthr == rclDthr)
               .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns the row whatever its NexoDocTipo; BuscarNexoDocReceitaAsync also requires
        /// "RECEITA".
        /// </summary>
        public async Task<NexoDoc?> BuscarNexoDocPorIdAsync(int nexoDocId)
        {
            return await _context.NexoDocs
                .AsNoTracking()
                .Where(n => n.NexoDocId == nexoDocId)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns every matching Psc, or an empty list when there is none.
        /// </summary>
        public async Task<List<Psc>> BuscarPscsPorApmAsync(int apmPac, short apmHsp, short apmNum)
        {       
            return await _context.Pscs
                .AsNoTracking()
                 .Where(x => x.PscPac == apmPac && x.PscHsp == apmHsp && x.PscApm == apmNum)
                 .ToListAsync();
        }

        /// <summary>
        /// Apm, Pac and Psc are inner joins, so the method returns null when the Apm has no Pac or
        /// no Psc. Psv is a left join and is null when PscPsv matches no PsvCod. When several Psc
        /// rows belong to the Apm, only the first joined row is returned.
        /// </summary>
        public async Task<(Pac? Pac, Psc? Psc, Apm? Apm, Psv? Psv)?> BuscarDadosReceitaControleEspecialAsync(int apmPac, short apmHsp, short apmNum)
        {            
            // The cast on PscApm gives it the same type as ApmNum, so both anonymous composite
            // keys have matching member names and types, as a LINQ join on anonymous keys
            // requires.
            var resultado = await (from apm in _context.Apms
                         join pac in _context.Pacs on apm.ApmPac equals pac.PacReg
                         join psc in _context.Pscs
                              on new { PscPac = apm.ApmPac, PscHsp = apm.ApmHsp, PscApm = apm.ApmNum }
                              equals new { PscPac = psc.PscPac, PscHsp = psc.PscHsp, PscApm = (short)psc.PscApm! }
                         join psv in _context.Psvs on psc.PscPsv equals psv.PsvCod into psvGroup
                         from psv in psvGroup.DefaultIfEmpty()
                         where apm.ApmPac == apmPac && apm.ApmHsp == apmHsp && apm.ApmNum == apmNum
                         select new { pac, psc, apm, psv })
                         .AsNoTracking()
                         .FirstOrDefaultAsync();

            // Callers get a null tuple, not a tuple of nulls, when nothing matched.
            if (resultado == null)
                return null;

            return (resultado.pac, resultado.psc, resultado.apm, resultado.psv); 
        }
        public async Task<Str?> BuscarStrPorCodAsync(string strCod)
        {
            return await _context.Strs
                .AsNoTracking()
                .Where(x => x.StrCod == strCod)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// GroupJoin followed by SelectMany with DefaultIfEmpty forms a left outer join. The Emp is
        /// returned with a null Cde when EmpCdeCod matches no CdeCod, and the result is null only
        /// when no Emp has the code.
        /// </summary>
        public async Task<(Emp Emp, Cde? Cde)?> BuscarEmpComCdeAsync(int empCod)
        {
            var resultado = await _context.Emps
                .Where(x => x.EmpCod == empCod)
                .GroupJoin(
                    _context.Cdes,
                    emp => emp.EmpCdeCod,
                    cde => cde.CdeCod,
                    (emp, empCde) => new { emp, empCde }
                )
                .SelectMany(
                    x => x.empCde.DefaultIfEmpty(),
                    (x, cde) => new { emp = x.emp, cde = cde }
                ).AsNoTracking().FirstOrDefaultAsync();

            return resultado == null ? null : (resultado.emp, resultado.cde);
        }
        /// <summary>
        /// The parameter is decimal because it is compared directly with CdeCod.
        /// </summary>
        public async Task<Cde?> BuscarCdePorCodAsync(decimal cdeCod)
        {
            return await _context.Cdes
                .AsNoTracking()
                .Where(x => x.CdeCod == cdeCod)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// Returns null both when the id is absent and when that row's NexoDocTipo is not
        /// "RECEITA".
        /// </summary>
        public async Task<NexoDoc?> BuscarNexoDocReceitaAsync(int nexoDocId)
        {
            return await _context.NexoDocs
                .AsNoTracking()
                .Where(x => x.NexoDocId == nexoDocId && x.NexoDocTipo == "RECEITA")
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// Rows flagged ExsDelLogica "S" are skipped. The explicit null test keeps rows that have
        /// no flag. The ordering is ExmTipo, then ExmOrdem, then ExsItemId, then ExmNome, which is
        /// also the order BuscarDadosTissAsync uses.
        /// </summary>
        public async Task<List<(Exm Exm, Exs Exs)>> BuscarExamesPedidoAsync(int pexPac, DateTime pexDthr)
        {
            var exames = await (from Exss in _context.Exss
                          join Exms in _context.Exms
                            on Exss.ExsExmCod equals Exms.ExmCod
                          where Exss.ExsPexPac == pexPac
                                && Exss.ExsPexDthr == pexDthr
                                && (Exss.ExsDelLogica == null || Exss.ExsDelLogica != "S")
                          orderby Exms.ExmTipo, Exms.ExmOrdem, Exss.ExsItemId, Exms.ExmNome
                          select new { Exms, Exss })
                           .AsNoTracking()
                           .ToListAsync();

            // The anonymous pairs are turned into tuples in memory, after ToListAsync has run the
            // query.
            return exames.Select(x => new ValueTuple<Exm, Exs> (x.Exms, x.Exss)).ToList();
        }
        public async Task<Apm?> BuscarApmPorChaveAsync(int apmPac, short apmHsp, short apmNum)
        {
            return await _context.Apms
                .AsNoTracking()
                .Where(x => x.ApmPac == apmPac && x.ApmHsp == apmHsp && x.ApmNum == apmNum)
                .FirstOrDefaultAsync();
        }

        public async Task<Pex?> BuscarPexPorChaveAsync(int pexPac, DateTime pexDthr)
        {
            return await _context.Pexs
                .AsNoTracking()
                .Where(x => x.PexPac == pexPac && x.PexDthr == pexDthr)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// The filter is the same as in BuscarRclParaNexoDataAsync, but rclTpcod comes before
        /// rclCod here, so callers must pass the two strings in this method's order.
        /// </summary>
        public async Task<Rcl?> BuscarRclPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            return await _context.Rcls
                .AsNoTracking()
                .Where(x => x.RclPac == rclPac && x.RclTpcod == rclTpcod && x.RclCod == rclCod && x.RclDthr == rclDthr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Both keys are nullable. Under EF Core's default null semantics, a null argument matches
        /// rows whose column is null.
        /// </summary>
        public async Task<Cdg?> BuscarCdgPorChaveAsync(int? cdgSerie, int? cdgNum)
        {
            return await _context.Cdgs
                .AsNoTracking()
                .Where(x => x.CdgSerie == cdgSerie && x.CdgNum == cdgNum)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The Cax returned here is what BuscarCdgEmCaxAsync needs to reach its own database.
        /// </summary>
        public async Task<Cax?> BuscarCaxPorIdAsync(int caxId)
        {
            return await _context.Caxs
                .AsNoTracking()
                .Where(x => x.CaxId == caxId)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// Only rows with HspStat "A" are returned. The rclPac argument is compared with HspPac.
        /// </summary>
        public async Task<List<Hsp>> BuscarHspsAtivosPorPacienteAsync(int rclPac)
        {
            return await _context.Hsps
                .AsNoTracking()
                .Where(x => x.HspPac == rclPac && x.HspStat == "A")
                .ToListAsync();
        }
        /// <summary>
        /// This filter returns the same row as BuscarPexPorChaveAsync; only the order of the two
        /// conditions differs.
        /// </summary>
        public async Task<Pex?> BuscarPexParaTratamentoCamposAsync(int pexPac, DateTime pexDthr)
        {
            return await _context.Pexs
                .AsNoTracking()
                .Where(x => x.PexDthr == pexDthr && x.PexPac == pexPac)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// Returns early when the id is null, so no query is sent.
        /// </summary>
        public async Task<Ppl?> BuscarPplPorIdAsync(int? pplId)
        {
            if (pplId == null)
                return null;
            return await _context.Ppls
                .AsNoTracking()
                .Where(x => x.PplId == pplId)
                .FirstOrDefaultAsync();
        }
        public async Task<Orp?> BuscarOrpPorNumAsync(int orpNum)
        {
            return await _context.Orps
                .AsNoTracking()
                .Where(x => x.OrpNum == orpNum)
                .FirstOrDefaultAsync();
        }
        public async Task<Pac?> BuscarPacPorRegAsync(int pacReg)
        {
            return await _context.Pacs
                .AsNoTracking()
                .Where(x => x.PacReg == pacReg)
                .FirstOrDefaultAsync();
        }

        public async Task<Cnv?> BuscarCnvPorCodAsync(string cnvCod)
        {
            return await _context.Cnvs
                .AsNoTracking()
                .Where(x => x.CnvCod == cnvCod)
                .FirstOrDefaultAsync();
        }
        public async Task<Usr?> BuscarUsrPorLoginAsync(string usrLogin)
        {
            return await _context.Usrs
                .AsNoTracking()
                .Where(x => x.UsrLogin == usrLogin)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// BuscarEmpPorCodParaOrpAsync runs this same query.
        /// </summary>
        public async Task<Emp?> BuscarEmpPorCodAsync(int empCod)
        {
            return await _context.Emps
                .AsNoTracking()
                .Where(x => x.EmpCod == empCod)
                .FirstOrDefaultAsync();
        }
        public async Task<Psv?> BuscarPsvPorCodAsync(int psvCod)
        {
            return await _context.Psvs
                .AsNoTracking()
                .Where(x => x.PsvCod == psvCod)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// The inner join on the code and type pair drops any Iop without a matching Smk. An Iop
        /// that matches several Smk rows yields one tuple per match.
        /// </summary>
        public async Task<List<(Iop Iop, Smk Smk)>> BuscarIopsComSmkPorOrpNumAsync(int orpNum)
        {
            var itens = await (from iop in _context.Iops
                          join smk in _context.Smks
                            on new { Cod = iop.IopSmkCod, Tipo = iop.IopSmkTipo }
                            equals new { Cod = smk.SmkCod, Tipo = smk.SmkTipo  }
                          where iop.IopOrpNum == orpNum
                          select new { Iop = iop, Smk = smk })
                           .AsNoTracking()
                           .ToListAsync();

            return itens.Select(x => new ValueTuple<Iop, Smk>(x.Iop, x.Smk)).ToList();
        }
        public async Task<TdcMtv?> BuscarTdcMtvPorCodAsync(int tdcMtvCod)
        {
            return await _context.TdcMtvs
                .AsNoTracking()
                .Where(x => x.TdcMtvCod == tdcMtvCod)
                .FirstOrDefaultAsync();
        }
        public async Task<Tdc?> BuscarTdcPorCodAsync(string tdcCod)
        {
            return await _context.Tdcs
                .AsNoTracking()
                .Where(x => x.TdcCod == tdcCod)
                .FirstOrDefaultAsync();
        }
        public async Task<Emp?> BuscarEmpPorCodParaOrpAsync(int empCod)
            => await _context.Emps
                .AsNoTracking()
                .Where(x => x.EmpCod == empCod)
                .FirstOrDefaultAsync();
        /// <summary>
        /// A new SmartDbCaxContext is opened for each call. Because of `using var`, it is disposed
        /// when the method ends. The query must be awaited here: returning the task without
        /// awaiting would dispose the context before the query finished.
        /// </summary>
        public async Task<Cdg?> BuscarCdgEmCaxAsync(Cax cax, int? cdgSerie, int? cdgNum)
        {
            var conexao = new ConexaoBanco(cax, _infoBancoService._tipoBanco);
            using var _smartCax = new SmartDbCaxContext(conexao);

            return await _smartCax.Cdg
                .AsNoTracking()
                .Where(x => x.CdgSerie == cdgSerie && x.CdgNum == cdgNum)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// Changes and returns the same DTO instance. When PplId is null, or no Ppl has that id,
        /// the DTO comes back with its margin and size fields as they were.
        /// </summary>
        public async Task<DTOImpressao> ObterMargensImpressaoAsync(DTOImpressao dtoImpressao)
        {
            if (dtoImpressao.PplId == null)
                return dtoImpressao;

            var ppl = await BuscarPplPorIdAsync(dtoImpressao.PplId);
            if(ppl != null) 
            {           
                dtoImpressao.PplAltura = ppl.PplAltura;
                dtoImpressao.PplLargura = ppl.PplLargura;
                dtoImpressao.PplMSup = ppl.PplMSup;
                dtoImpressao.PplMEsq = ppl.PplMEsq;
                dtoImpressao.PplMDir = ppl.PplMDir;
                dtoImpressao.PplMInf = ppl.PplMInf;
            }
            return dtoImpressao;
        }
        /// <summary>
        /// The Osm is loaded without AsNoTracking, so the assignments below are detected and saved
        /// by the commit. When no Osm matches, the method returns without committing. Only options
        /// that were supplied overwrite a column.
        /// </summary>
        public async Task AtualizarOsmTissDadosAsync(short osmSerie, int osmNum, DTOImpressaoOpcao opcoes)
        {
            var osm = await _context.Osms.FirstOrDefaultAsync(x => x.OsmSerie == osmSerie && x.OsmNum == osmNum);
            if (osm == null)
                return;

            // TissTipoAtendimento must contain non-whitespace text, so blank input cannot clear
            // this column.
            if (!string.IsNullOrWhiteSpace(opcoes.TissTipoAtendimento))
                osm.OsmTissTipoAtende = opcoes.TissTipoAtendimento.Trim();

            // The options from here on are applied whenever they are non-null, so "" or whitespace
            // trims to "" and clears the column. For example, " 01 " is stored as "01".
            if (opcoes.TissGuiaPrincipal != null)
                osm.OsmTissGuiaPrincipal = opcoes.TissGuiaPrincipal.Trim();

            if (opcoes.TissTipoSaida != null)
                osm.OsmTissTipoSaida = opcoes.TissTipoSaida.Trim();

            if (opcoes.TissTipoDoenca != null)
                osm.OsmTipoDoenca = opcoes.TissTipoDoenca.Trim();

            // This value is assigned as is, without Trim.
            if (opcoes.TissTempoDoenca != null)
                osm.OsmTempoDoenca = opcoes.TissTempoDoenca;

            if (opcoes.TissEscalaDoenca != null)
                osm.OsmEscalaDoenca = opcoes.TissEscalaDoenca.Trim();

            if (opcoes.TissTipoAcidente != null)
                osm.OsmTipoAcidente = opcoes.TissTipoAcidente;

            if (opcoes.TissIndicacaoClinica != null)
                osm.OsmTissIndicClinica = opcoes.TissIndicacaoClinica.Trim();

            if (opcoes.TissObservacao != null)
                osm.OsmObsTiss = opcoes.TissObservacao.Trim();

            // One commit covers all the assignments above.
            await _unitOfWork.CommitAsync();
        }
        /// <summary>
        /// Works like AtualizarOsmTissDadosAsync, but for a Pex: a missing row means no commit, and
        /// only supplied options are written. TissNumeroGuia, TissTipoAtendimento and TissCarater
        /// need non-whitespace text; the other options only need to be non-null.
        /// </summary>
        public async Task AtualizarPexTissDadosAsync(int pexPac, DateTime pexDthr, DTOImpressaoOpcao opcoes)
        {
            var pex = await _context.Pexs.FirstOrDefaultAsync(x => x.PexPac == pexPac && x.PexDthr == pexDthr);
            if (pex == null)
                return;

            if (!string.IsNullOrWhiteSpace(opcoes.TissNumeroGuia))
                pex.PexTissGuia = opcoes.TissNumeroGuia.Trim();

            if (!string.IsNullOrWhiteSpace(opcoes.TissTipoAtendimento))
                pex.PexTissTipoAtende = opcoes.TissTipoAtendimento.Trim();

            if (opcoes.TissGuiaPrincipal != null)
                pex.PexTissGuiaPrincipal = opcoes.TissGuiaPrincipal.Trim();

            if (opcoes.TissTipoSaida != null)
                pex.PexTipoSaida = opcoes.TissTipoSaida.Trim();

            if (opcoes.TissTipoDoenca != null)
                pex.PexTipoDoenca = opcoes.TissTipoDoenca.Trim();

            if(opcoes.TissTempoDoenca != null)
                pex.PexTempoDoenca = opcoes.TissTempoDoenca;

            if (opcoes.TissEscalaDoenca != null)
                pex.PexEscalaDoenca = opcoes.TissEscalaDoenca.Trim();

            if (opcoes.TissTipoAcidente != null)
                pex.PexTipoAcidente = opcoes.TissTipoAcidente;

            // Unlike the Osm version, blank text here stores null instead of an empty string.
            if (opcoes.TissObservacao != null)
                pex.PexTissObs = string.IsNullOrWhiteSpace(opcoes.TissObservacao) ? null : opcoes.TissObservacao.Trim();

            if (opcoes.TissCidCod != null)
                pex.PexCid = opcoes.TissCidCod.Trim();

            // The indicação clínica option is stored in PexObs.
            if (opcoes.TissIndicacaoClinica != null)
                pex.PexObs = opcoes.TissIndicacaoClinica.Trim();

            if (!string.IsNullOrWhiteSpace(opcoes.TissCarater))
                pex.PexTissCarater = opcoes.TissCarater.Trim();

            if (opcoes.TissTipoInternacao != null)
                pex.PexTissIntClincCir = opcoes.TissTipoInternacao.Trim();

            if (opcoes.TissRegimeInternacao != null)
                pex.PexTissIntHosp = opcoes.TissRegimeInternacao.Trim();

            if(opcoes.TissQtdDiariasSolicitadas != null)
                pex.PexTissQtdDiarias = opcoes.TissQtdDiariasSolicitadas;

            if(opcoes.TissDataSugeridaInternacao != null)
                pex.PexDtProvAdd = opcoes.TissDataSugeridaInternacao;

            // A true value is stored as "S" and a false value as "N"; null leaves the column
            // unchanged.
            if(opcoes.TissUsaQuimioterapico != null)
                pex.PexUsoQuimio = opcoes.TissUsaQuimioterapico == true ? "S" : "N";

            if(opcoes.TissUnidadeExecutante != null)
                pex.PexEmpnomeExec = opcoes.TissUnidadeExecutante.Trim();

            if(opcoes.TissCodOperExecutante != null)
                pex.PexEmpcodoperExec = opcoes.TissCodOperExecutante.Trim();

            await _unitOfWork.CommitAsync();
        }
        /// <summary>
        /// Returns null only when no Pex has the key. Osm is always null in the result. The other
        /// entries are filled by the queries below, which run one after another because each uses
        /// earlier results.
        /// </summary>
        public async Task<(
            Pex? Pex,
            Pac? Pac,
            Cnv? Cnv,
            Psv? Psv,
            Emp? Emp,
            Emp? EmpCaixa,
            Osm? Osm,
            (Cfg? Cfg, List<(Exm Exm, Exs Exs, string? SmkCodTuss, string? SmkUnTpTabela)> Exames, string? NomePlan, Emp? EmpSol, string? CodPlanTiss, Emp? EmpExec, Cnv? CnvPlan)?
            Tiss)?
            > BuscarDadosTissAsync(int pexPac, DateTime pexDthr, string? strCod = null)
        {
            // Every later lookup uses this Pex, so a missing Pex ends the method early.
            var pex = await _context.Pexs.AsNoTracking().FirstOrDefaultAsync(x => x.PexPac == pexPac && x.PexDthr == pexDthr);
            if (pex == null)
                return null;

            var pac = await _context.Pacs.AsNoTracking().FirstOrDefaultAsync(x => x.PacReg == pexPac);

            Cnv? cnv = null;
            // The Cnv is looked up only when PexCnvCod is non-blank; otherwise it stays null.
            if (!string.IsNullOrWhiteSpace(pex.PexCnvCod))
                cnv = await _context.Cnvs.AsNoTracking().FirstOrDefaultAsync(x => x.CnvCod == pex.PexCnvCod);

            var psvCod = pex.PexPathPsv;
            Psv psv = null;
            if (psvCod != null)
                psv = await _context.Psvs.AsNoTracking().FirstOrDefaultAsync(x => x.PsvCod == psvCod);

            // A non-null strCod argument takes priority over the Cnv's CnvStrCodPed. An empty
            // strCod therefore skips the Str lookup, because a blank code is never queried.
            string? strCodFinal = strCod ?? cnv?.CnvStrCodPed;
            Str? str = null;
            if (!string.IsNullOrWhiteSpace(strCodFinal))
                str = await _context.Strs.AsNoTracking().FirstOrDefaultAsync(x => x.StrCod == strCodFinal);

            Emp? emp = null;
            var rclCodigo = "000001";
            // The guide code is the text CdeCod of the Str, left-padded to six digits, when it is
            // all digits and not zero ("42" becomes "000042"). Otherwise it falls back to the
            // company of the current organization. If the unit claim (ClaimSmart.Unidade) is not numeric or that company
            // is not found, the default "000001" stays.
            if (!string.IsNullOrWhiteSpace(str?.StrCdeCod) && str.StrCdeCod.All(char.IsDigit) && int.TryParse(str.StrCdeCod, out var cdeCod) && cdeCod != 0)
                rclCodigo = cdeCod.ToString("000000");
            else
            {
                if (int.TryParse(_requestContext.ClaimSmart?.Unidade, out var emporcod))
                {
                    emp = await _context.Emps.AsNoTracking().FirstOrDefaultAsync(x => x.EmpCod == emporcod);
                    if (emp != null)
                    {
                        // When the company's EmpCdeCod is 0 or does not parse, the code becomes
                        // "000000", not the default "000001". For example, an EmpCdeCod of 7 gives
                        // "000007". emp is set only on this branch, so when the Str supplies the
                        // code, emp, empCaixa and cfg all stay null.
                        if (int.TryParse(emp.EmpCdeCod.ToString(), out var cdeCodEmpresa) && cdeCodEmpresa != 0)
                            rclCodigo = cdeCodEmpresa.ToString("000000");
                        else
                            rclCodigo = "000000";
                    }
                }
            }
          
            // Queries the same EmpCod as emp again; null whenever emp is null.
            var empCaixa = emp != null ? await _context.Emps.AsNoTracking().FirstOrDefaultAsync(x => x.EmpCod == emp.EmpCod) : null;

            // Takes the first Gcc row for the Pex's PexPac, if there is one.
            var gcc = await _context.Gccs.AsNoTracking().FirstOrDefaultAsync(x => x.GccPac == pex.PexPac);

            // If the unit claim does not parse, empCod is 0 and the lookup matches only rows whose
            // OrpagEmpCod is 0.
            int.TryParse(_requestContext.ClaimSmart?.Unidade, out var empCod);
            var orpag = await _context.Orpags.AsNoTracking().FirstOrDefaultAsync(x => x.OrpagPac == pex.PexPac && x.OrpagEmpCod == empCod);

            Str? strGcc = null;
            // The Gcc's Str is loaded only when GccAgeHml is non-blank. When it is loaded, it
            // takes priority when the requesting company is chosen below.
            if (gcc != null && !string.IsNullOrWhiteSpace(gcc.GccAgeHml))
                strGcc = await _context.Strs.AsNoTracking().FirstOrDefaultAsync(x => x.StrCod == gcc.GccAgeHml);

            // The requesting company comes from the patient's Gcc Str when one was found,
            // otherwise from the order's Str. Without a numeric CdeCod none is returned. Both later
            // joins are left joins, so the company is returned even without a matching "RECIBPED"
            // Rcl or Str row.
            var empSolValido = int.TryParse(strGcc != null ? strGcc.StrCdeCod : str?.StrCdeCod, out var empSolCod);
            // When empSolValido is false, the where clause removes every row and emp_sol is null.
            // The Rcl join uses the company code as RclPac together with rclCodigo and the Pex
            // date-time.
            var emp_sol = await (
                from empCde in _context.Emps
                where empSolValido && empCde.EmpCod == empSolCod
                join rcl in _context.Rcls on new
                {
                    pac = empCde.EmpCod,
                    tpcod = "RECIBPED",
                    cod = rclCodigo,
                    dthr = pex.PexDthr
                }
                    equals new
                    { pac = rcl.RclPac, tpcod = rcl.RclTpcod, cod = rcl.RclCod, dthr = rcl!.RclDthr } into rclJoin
                from rcl in rclJoin.DefaultIfEmpty()
                join strJoin in _context.Strs on empCde.EmpCod.ToString() equals strJoin.StrCdeCod into strGroup
                from strJoinGroup in strGroup.DefaultIfEmpty()
               select new { empCde, str = strJoinGroup, rcl }
                ).AsNoTracking().FirstOrDefaultAsync();

            // Finds the Pln whose code and Cnv code match the Pac's PacPlnCod and PacCnv. Only its
            // PlnNome is used, as CodPlanTiss.
            var cnv_plan = await (
                from plnJoin in _context.Plns
                    where
                        plnJoin.PlnCod == pac!.PacPlnCod &&
                        plnJoin.PlnCnvCod == pac.PacCnv
                    select new
                    {
                        plnJoin
                    }
                ).AsNoTracking().FirstOrDefaultAsync();

            // The Exs and Exm rows are joined the same way as in BuscarExamesPedidoAsync, with the
            // same ordering. Smk is a left join, so an exam with no matching Smk keeps null
            // SmkCodTuss and SmkUnTpTabela.
            var exames = await (
                from exss in _context.Exss
                join exm in _context.Exms
                    on exss.ExsExmCod equals exm.ExmCod
                where
                    (
                    exss.ExsPexPac == pexPac &&
                    exss.ExsPexDthr == pexDthr &&
                    exss.ExsDelLogica != "S"
                    )
                join smk in _context.Smks
                    on
                        new
                        {
                            // The Smk type depends on the Psv. With no Psv it is "I"; a Psv whose
                            // PsvCobraHonor is "S" gives "P"; any other Psv gives "J".
                            pexCnvCod = pex.PexCnvCod!,
                            tipo = psv != null ?
                            (psv.PsvCobraHonor == "S" ? "P" : "J")
                            : "I",
                            exsCod = exm.ExmCod,
                            exsPpcCod = exm.ExmPpcCod!,
                        }
                        equals
                        new
                        {
                            pexCnvCod = smk.SmkCnvCod,
                            tipo = smk.SmkTipo,
                            exsCod = smk.SmkExsCod,
                            exsPpcCod = smk.SmkExsPpcCod,
                        } into smkJoin
                from smk in smkJoin.DefaultIfEmpty()
                orderby exm.ExmTipo, exm.ExmOrdem, exss.ExsItemId, exm.ExmNome
                select new
                {
                    exm,
                    exs = exss,
                    SmkCodTuss = smk != null ? smk.SmkCodTuss : null,
                    SmkUnTpTabela = smk != null ? smk.SmkUnTpTabela : null,
                }
                ).AsNoTracking().ToListAsync();

            // The Cfg is loaded only when emp was resolved from the unit claim.
            Cfg? cfg = null;
            if (emp != null)
                cfg = await _context.Cfgs.AsNoTracking().FirstOrDefaultAsync(x => x.CfgEmpCod == emp.EmpCod);

            // This value comes from BuscarPlanoPacienteAsync, which prefers PlnCodConv, while
            // codPlanTiss below is always the PlnNome.
            string? nomePlan = pac!.PacPlnCod != null ? await BuscarPlanoPacienteAsync(pac.PacPlnCod, pac.PacCnv!) : null;
            string? codPlanTiss = cnv_plan?.plnJoin?.PlnNome;

            Emp? empExec = null;
            if (int.TryParse(pex.PexEmpcodoperExec, out var empExecCod))
            {
                // PexEmpcodoperExec holds the executing company code as text, so it is looked
                // up only when numeric.
                empExec = await _context.Emps.AsNoTracking().FirstOrDefaultAsync(x => x.EmpCod == empExecCod);
            }

            Cnv? cnvPlan = null;
            // CnvPlan is the Cnv named by the Pac's PacCnv, which can differ from the Cnv taken
            // from the Pex.
            if (pac!.PacCnv != null)
            {
                cnvPlan = await _context.Cnvs.AsNoTracking().FirstOrDefaultAsync(x => x.CnvCod == pac!.PacCnv);
            }

            // The Smk columns are added to each exam pair here, after the query has run, to form
            // four-element tuples.
            var tiss = (Cfg: cfg, Exames: exames.Select(x => new ValueTuple<Exm, Exs, string?, string?>(x.exm, x.exs, x.SmkCodTuss, x.SmkUnTpTabela)).ToList(), NomePlan: nomePlan, EmpSol: emp_sol?.empCde, CodPlanTiss: codPlanTiss, EmpExec: empExec, CnvPlan: cnvPlan);
            return (Pex: pex, Pac: pac, Cnv: cnv, Psv: psv, Emp: emp, EmpCaixa: empCaixa, Osm: null, Tiss: tiss);
        }
        /// <summary>
        /// Unlike BuscarExamesPedidoAsync, this query has no ExsDelLogica filter and no ordering.
        /// </summary>
        public async Task<List<(string? Cod, string Tipo, string Nome, decimal Qtde)>> BuscarItensPedidoAsync(int pexPac, DateTime pexDthr)
        {
           var itens = await (from Exss in _context.Exss
                          join Exms in _context.Exms
                            on Exss.ExsExmCod equals Exms.ExmCod
                          where Exss.ExsPexPac == pexPac
                              && Exss.ExsPexDthr == pexDthr
                          select new { Exm = Exms, Exs = Exss })
                           .AsNoTracking()
                           .ToListAsync();

           // Nome is the trimmed ExmDescExtendida when it is non-blank. Otherwise, when the
           // trimmed ExmNome is "?", it is the trimmed ExsObs (or "" if that is null); otherwise
           // it is the trimmed ExmNome. Cod is the trimmed ExsCodConv when it is non-blank,
           // otherwise the trimmed ExmCodAmb, or "". By position, the element named Cod is always
           // null and the computed code goes into the element named Tipo. ExsQtde defaults to 1.
           return itens.Select(r => new
                           {
                               r.Exm,
                               r.Exs,
                               Nome = !string.IsNullOrWhiteSpace(r.Exm.ExmDescExtendida) ? r.Exm.ExmDescExtendida.Trim() : (r.Exm.ExmNome.Trim() == "?" ? r.Exs.ExsObs?.Trim() ?? "" : r.Exm.ExmNome.Trim()),
                               Cod = !string.IsNullOrWhiteSpace(r.Exs.ExsCodConv) ? r.Exs.ExsCodConv.Trim() : (r.Exm.ExmCodAmb?.Trim() ?? "")
                           })
                        .Select(y => new ValueTuple<string?, string, string, decimal>(
                                null,
                                y.Cod,
                                y.Nome,
                                y.Exs.ExsQtde ?? 1)).ToList();
        }
        /// <summary>
        /// Returns the plan's PlnCodConv when it is non-blank, otherwise its PlnNome. Returns null
        /// for a blank pacPlnCod or when no plan matches.
        /// </summary>
        public async Task<string?> BuscarPlanoPacienteAsync(string pacPlnCod, string pacCnv)
        {
            if(string.IsNullOrWhiteSpace(pacPlnCod))
                return null;
            var plano = await _context.Plns.AsNoTracking().FirstOrDefaultAsync(p => p.PlnCod == pacPlnCod && p.PlnCnvCod == pacCnv);
            return string.IsNullOrWhiteSpace(plano?.PlnCodConv) ? plano?.PlnNome : plano.PlnCodConv;
        }
        /// <summary>
        /// Only a Cid row with CidTip "X" is matched; a blank code returns null without a query.
        /// </summary>
        public async Task<string?> BuscarNomeCidAsync(string cidCod)
        {
            if (string.IsNullOrWhiteSpace(cidCod))
                return null;

            var cid = await _context.Cids
                .AsNoTracking()
                .FirstOrDefaultAsync(c => c.CidCod == cidCod && c.CidTip == "X");

            return cid?.CidNome;
        }
        /// <summary>
        /// The inner join with the null-image filter means a Cnv without a logo row, or with an
        /// empty image, returns null. The extension is trimmed.
        /// </summary>
        public async Task<(byte[] ImgImagem, string ImgExtensao)?> BuscarLogoConvenioAsync(string cnvCod)
        {
            var result = await (from cnv in _context.Cnvs join img in _context.Imgs on cnv.CnvImgCodLogo equals img.ImgCod where cnv.CnvCod == cnvCod && img.ImgImagem != null select new { img.ImgImagem, img.ImgExtensao }).AsNoTracking().FirstOrDefaultAsync();
            if (result?.ImgImagem != null)          
                return (result.ImgImagem, result.ImgExtensao?.Trim()!);
            
            return null;
        }
        /// <summary>
        /// Specialties with an empty or null EspCboS are left out. The one marked EsmDefault comes
        /// first, and the rest follow by EspNome.
        /// </summary>
        public async Task<List<(string CboS, string Nome)>> BuscarEspecialidadesMedicoAsync(int medCod)
        {
            var especialidades = await (from esm in _context.Esms
                          join esp in _context.Esps on esm.EsmEsp equals esp.EspCod
                                   where esm.EsmMed == medCod  
                            where esp.EspCboS != null && esp.EspCboS != ""
                                   orderby esm.EsmDefault descending, esp.EspNome
                          select new
                          {
                              CboS = esp.EspCboS,
                              Nome = esp.EspNome
                          }).AsNoTracking().ToListAsync();

            // The null test repeats in memory so that CboS can be typed as non-null. A missing
            // EspNome becomes "".
            return especialidades.Where(r => r.CboS != null).Select(r => new ValueTuple<string, string>(r.CboS!, r.Nome ?? "")).ToList();
        }
    }
}
