/*
 * Business logic for budgets (the Orps rows) and their items (the Iops rows): saving, searching,
 * cancelling, approval checks and hand-off to BLLVelvibexConnect, plus the lookup lists the budget
 * screens read. Every method opens its own short-lived context from one of four injected
 * factories, so data written through one context is seen by another only after its save. Saving
 * goes through SalvarOrcamento, which updates or creates the header and then always passes the
 * item list to SalvarItemOrcamento, which also keeps OdontoPlanos rows pointing at the budget and
 * item numbers. Writes are wrapped by _auditoria.IniciaQuery before the save and RealizaAuditoria
 * after it. Searching joins budgets with Strs and, unless a short result is asked for, loads items
 * with tooth and location text from the odontology context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.Orcamento;
using Smart.Business.DTO.VelvibexConnect;
using Smart.Business.DTO.VelvibexConnect.SigopRetorno;
using Smart.Business.DTO.Recepcao;
using Smart.Business.DTO.Tiss;
using Smart.Business.Extensao;
using Smart.Business.BLL.VelvibexConnect;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Service;
using Microsoft.Extensions.Caching.Memory;
using Smart.Database.Models;

namespace Smart.Business.BLL.Orcamento
{
    /// <summary>
    /// Relies on members of the base BLL that are used but not declared here: claim, _ini,
    /// _auditoria, _contadorTabela, _fusoHorario and _serviceProvider.
    /// </summary>
    public class BLLOrp : BLL
    {
        /// <summary>
        /// Factories rather than contexts: every method creates and disposes its own context, so no
        /// tracked entity survives from one call to the next.
        /// </summary>
        private readonly IDbContextFactory<SmartDbOrpContext> _smartDbOrpContext;
        private readonly IDbContextFactory<SmartDbOdontoContext> _smartDbOdontoContext;
        private readonly IDbContextFactory<SmartDbPedidoExameContext> _smartDbPedidoExameContext;
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;

        /// <summary>
        /// Hands the shared services to BLL and keeps only the four factories this class uses
        /// directly.
        /// </summary>
        public BLLOrp(
            IDbContextFactory<SmartDbOrpContext> smartDbOrpContext,
            IDbContextFactory<SmartDbOdontoContext> smartDbOdontoContext,
            IDbContextFactory<SmartDbPedidoExameContext> smartDbPedidoExameContext,
            RTF rtf,
            IDbContextFactory<SmartDbRclContext> smartDbRclContext,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext
            ) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbOrpContext = smartDbOrpContext;
            _smartDbOdontoContext = smartDbOdontoContext;
            _smartDbPedidoExameContext = smartDbPedidoExameContext;
            _smartDbRclContext = smartDbRclContext;
        }

        /// <summary>
        /// A positive OrpNum selects the update path; null, zero or a negative number creates a new
        /// budget. Both paths then save items, and SalvarItemOrcamento throws on a null or empty
        /// item list, but by that point the header has already been saved.
        /// </summary>
        public async Task<DTOOrcamento> SalvarOrcamento(DTOOrcamento dtoOrp)
        {
            // This context serves only the header; item saving opens its own contexts, so the
            // header must be committed before items refer to its number.
            await using var contexto = _smartDbOrpContext.CreateDbContext();

            if (dtoOrp.OrpNum is not null && dtoOrp.OrpNum > 0)
            {
                return await AtualizarOrcamentoExistente(contexto, dtoOrp);
            }
            else
            {
                return await CriarNovoOrcamento(contexto, dtoOrp);
            }
        }

        private async Task<DTOOrcamento> AtualizarOrcamentoExistente(SmartDbOrpContext contexto, DTOOrcamento dtoOrp)
        {
            var orp = await contexto.Orps.FirstOrDefaultAsync(x => x.OrpNum == dtoOrp.OrpNum)
                ?? throw new SmartWarningException("Orçamento não encontrado.");

            // Only the pair P plus SincronizadoSigop S blocks editing; a P budget not yet
            // synchronized can still be changed. Unlike CancelarOrcamento, this check does not
            // depend on the PXCONORC setting.
            if (orp.OrpStatus == "P" && orp.SincronizadoSigop == "S")
            {
                throw new SmartWarningException("O orçamento já está aprovado e sincronizado com o SIGOP.");
            }

            AtualizarCamposOrcamento(orp, dtoOrp);
            // Update marks the whole entity as modified, so every mapped column is written, not
            // only the ones changed above.
            contexto.Update(orp);
            await SalvarComAuditoria(contexto);

            var orcamento = orp.Map<Database.Models.Orp, DTOOrcamento>();
            // Items are saved against the number of the header just stored; a null encId is passed
            // on as 0.
            orcamento.dtoIops = await SalvarItemOrcamento(dtoOrp.dtoIops, orcamento.OrpNum.GetValueOrDefault(), dtoOrp.encId.GetValueOrDefault(), dtoOrp.editOpr);

            return orcamento;
        }

        private async Task<DTOOrcamento> CriarNovoOrcamento(SmartDbOrpContext contexto, DTOOrcamento dtoOrp)
        {
            // Only zero is rejected here; any other number must still match a Pacs row below.
            if (dtoOrp.OrpPacReg == 0)
            {
                throw new SmartWarningException("Código do paciente não informado. Verifique a origem dos dados ou a rotina de chamada.");
            }

            var pac = await contexto.Pacs.FirstOrDefaultAsync(x => x.PacReg == dtoOrp.OrpPacReg)
                ?? throw new SmartWarningException("Paciente não encontrado.");

            // The mapped entity still lacks number, dates, user, status and patient copies;
            // InicializarOrp fills those in both creation paths.
            var orp = dtoOrp.Map<DTOOrcamento, Database.Models.Orp>();

            DTOOrcamento orcamento;

            // With an encId the budget is tied to an EncLabExts row; the odontology plan check
            // below runs only on the path without one.
            if (dtoOrp.encId.HasValue)
            {
                orcamento = await CriarOrcamentoComEnc(contexto, dtoOrp, pac, orp);
            }
            else
            {
                ValidarProcedimentosOdonto(dtoOrp);
                orcamento = await CriarOrcamentoSemEnc(contexto, dtoOrp, pac, orp);
            }

            orcamento.dtoIops = await SalvarItemOrcamento(dtoOrp.dtoIops, orcamento.OrpNum.GetValueOrDefault(), dtoOrp.encId.GetValueOrDefault(), dtoOrp.editOpr);

            return orcamento;
        }

        /// <summary>
        /// Creates a budget only when the EncLabExts row exists and has no budget yet (EncLabExtOrp
        /// null or 0); otherwise it returns the budget already linked, and the caller still saves
        /// the items against that number. The header is saved first, then its OrpNum (assigned by
        /// InicializarOrp) is written into the row and saved in a second call.
        /// </summary>
        private async Task<DTOOrcamento> CriarOrcamentoComEnc(SmartDbOrpContext contexto, DTOOrcamento dtoOrp, Pac pac, Orp orp)
        {
            var enc = await contexto.EncLabExts.FirstOrDefaultAsync(x => x.EncLeId == dtoOrp.encId);

            if (enc is not null && (enc.EncLabExtOrp is null || enc.EncLabExtOrp == 0))
            {
                InicializarOrp(orp, dtoOrp, pac);
                await contexto.Orps.AddAsync(orp);
                await SalvarComAuditoria(contexto);

                enc.EncLabExtOrp = orp.OrpNum;
                contexto.EncLabExts.Update(enc);
                await SalvarComAuditoria(contexto);

                return orp.Map<Orp, DTOOrcamento>();
            }
            else
            {
                return (await contexto.Orps.FirstOrDefaultAsync(x => x.OrpNum == enc!.EncLabExtOrp)).Map<Orp, DTOOrcamento>();
            }
        }

        /// <summary>
        /// With a positive OrpHsp, copies OsmSerie and OsmNum from the first Osms row of the same
        /// patient and OrpHsp into the DTO, so InicializarOrp carries them into the entity; without
        /// a match the DTO keeps the values it was sent with.
        /// </summary>
        private async Task<DTOOrcamento> CriarOrcamentoSemEnc(SmartDbOrpContext contexto, DTOOrcamento dtoOrp, Pac pac, Orp orp)
        {
            await using var _contexto = _smartDbRclContext.CreateDbContext();

            if (dtoOrp.OrpHsp != null && dtoOrp.OrpHsp > 0)
            {
                // Read from the Rcl database, which has its own context; AsNoTracking because the
                // row is only read.
                var osm = await _contexto.Osms
                    .AsNoTracking()
                    .Where(x => x.OsmPac == dtoOrp.OrpPacReg && x.OsmHspNum == dtoOrp.OrpHsp)
                    .FirstOrDefaultAsync();

                if (osm is not null)
                {
                    dtoOrp.OrpOsmSerie = osm.OsmSerie;
                    dtoOrp.OrpOsmNum = osm.OsmNum;
                }
            }

            InicializarOrp(orp, dtoOrp, pac);
            contexto.Orps.Add(orp);
            await SalvarComAuditoria(contexto);

            return orp.Map<Orp, DTOOrcamento>();
        }

        /// <summary>
        /// The listed fields are copied as sent, so a null in the DTO clears the column; OrpValDesc
        /// changes only when it has a value and OrpStatus only when non-empty. OrpDthrVal is copied
        /// without the end-of-day adjustment that InicializarOrp applies to new budgets.
        /// </summary>
        private void AtualizarCamposOrcamento(Orp orp, DTOOrcamento dtoOrp)
        {
            orp.OrpCnvCod = dtoOrp.OrpCnvCod;
            orp.OrpCidCod = dtoOrp.OrpCidCod;
            orp.OrpTdcCod = dtoOrp.OrpTdcCod;
            orp.OrpDthrVal = dtoOrp.OrpDthrVal;
            orp.OrpRespFin = dtoOrp.OrpRespFin;
            orp.OrpPrecoEmp = dtoOrp.OrpPrecoEmp;
            orp.OrpDthrVenc = dtoOrp.OrpDthrVenc;
            orp.OrpFat = dtoOrp.OrpFat;
            orp.OrpObs = dtoOrp.OrpObs;
            orp.OrpDesconto = dtoOrp.OrpDesconto;
            orp.OrpTdcMtvCod = dtoOrp.OrpTdcMtvCod;
            orp.OrpTdcObs = dtoOrp.OrpTdcObs;
            orp.OrpNumOrcPag = dtoOrp.OrpNumOrcPag;
            orp.OrpEmpCodCtr = dtoOrp.OrpEmpCodCtr;

            if (dtoOrp.OrpValDesc.HasValue)
            {
                orp.OrpValDesc = dtoOrp.OrpValDesc.Value;
            }

            if (!string.IsNullOrEmpty(dtoOrp.OrpStatus))
            {
                orp.OrpStatus = dtoOrp.OrpStatus;
            }
        }

        /// <summary>
        /// Fills creation-only fields of a new budget: number, dates, users, initial status and
        /// copies of patient data.
        /// </summary>
        private void InicializarOrp(Orp orp, DTOOrcamento dtoOrp, Pac pac)
        {
            // The counter is read on every call; its value is used only when the mapped OrpNum is
            // 0.
            var num = _contadorTabela.ObterContador("ORP", 0);

            if (orp.OrpNum == 0)
            {
                orp.OrpNum = num;
            }

            // Alteration, request and registration dates all take the same OrpDthr value from the
            // DTO.
            orp.OrpDthrAlter = dtoOrp.OrpDthr;
            orp.OrpDtSolic = dtoOrp.OrpDthr;
            orp.OrpDthrReg = dtoOrp.OrpDthr;
            orp.OrpUsrLoginLanc = claim.Usuario;
            orp.OrpUsrLogin = claim.Usuario;
            orp.OrpCidCod = dtoOrp.OrpCidCod;
            // New budgets start as status A and type O; status A is what ValidaAprovacaoOrcamento
            // reports as awaiting approval.
            orp.OrpStatus = "A";
            orp.OrpTipo = "O";
            orp.OrpOsmSerie = dtoOrp.OrpOsmSerie;
            orp.OrpOsmNum = dtoOrp.OrpOsmNum;
            orp.OrpHsp = dtoOrp.OrpHsp;

            if (pac.PacNasc != null)
            {
                // Age is filled only when the patient has a birth date; otherwise OrpIdade keeps
                // whatever the mapping gave it.
                orp.OrpIdade = Idade.CalcularIdade(pac.PacNasc.Value);
            }

            if (dtoOrp.OrpDthrVal is not null)
            {
                // Any time on the chosen day becomes 23:59:59 of that day; for example 14:30 turns
                // into 23:59:59 of the same date, so the whole last day counts as valid.
                orp.OrpDthrVal = dtoOrp.OrpDthrVal.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            // A non-empty SMART/EXEORPSP setting is stamped as payment status;
            // ValidaAprovacaoOrcamento skips all its checks for budgets that still carry that same
            // value.
            if (_ini.GetIni("SMART", "EXEORPSP", "") != "")
            {
                orp.OrpPgtCodStatus = _ini.GetIni("SMART", "EXEORPSP", "");
            }

            orp.OrpPacNome = pac.PacNome;
            orp.OrpPacSexo = pac.PacSexo;
            // The delivery location is always cleared on creation, whatever the DTO held.
            orp.OrpLegCod = null;
        }

        /// <summary>
        /// Blocks saving when any distinct OdontoPlanoCod among the items already belongs to a
        /// budget (plan row with non-null OrpNum). Each code is looked up separately, joining Smks
        /// on code and matching type to get a procedure name, and all names found go into one
        /// message. Example: codes 5, 5 and 7 become two lookups; if only 7 is linked, only its
        /// procedure is named. Items without plan codes pass.
        /// </summary>
        private void ValidarProcedimentosOdonto(DTOOrcamento dtoOrp)
        {
            using var _contexto = _smartDbOdontoContext.CreateDbContext();

            var codigosPlanoOdonto = dtoOrp.dtoIops
                .Where(x => x.OdontoPlanoCod != null)
                .Select(x => x.OdontoPlanoCod!.Value)
                .Distinct()
                .ToList();

            if (!codigosPlanoOdonto.Any())
            {
                return;
            }

            var nomesProcedimentos = new List<string>();

            foreach (var codigo in codigosPlanoOdonto)
            {
                var nomeProcedimento = _contexto.OdontoPlanos
                    .Join(
                        _contexto.Smks,
                        plano => plano.SmkCod,
                        smk => smk.SmkCod,
                        (plano, smk) => new { plano, smk })
                    .Where(x => x.plano.PlanoCod == codigo && x.plano.OrpNum != null && x.smk.SmkTipo == x.plano.SmkTipo)
                    .Select(x => x.smk.SmkNome)
                    .FirstOrDefault();

                // A linked plan whose join finds no Smks row of the same type gives no name, so it
                // does not block the save.
                if (!string.IsNullOrEmpty(nomeProcedimento))
                {
                    nomesProcedimentos.Add(nomeProcedimento);
                }
            }

            if (nomesProcedimentos.Any())
            {
                throw new SmartWarningException(
                    $"Não é permitido salvar orçamento. Os seguintes procedimentos já estão vinculados a outros orçamentos: {string.Join(", ", nomesProcedimentos)}");
            }
        }

        /// <summary>
        /// IniciaQuery runs before SaveChangesAsync and RealizaAuditoria after it; if the save
        /// throws, RealizaAuditoria is not reached.
        /// </summary>
        private async Task SalvarComAuditoria(SmartDbOrpContext contexto)
        {
            _auditoria.IniciaQuery();
            await contexto.SaveChangesAsync();
            _auditoria.RealizaAuditoria();
        }

        /// <summary>
        /// Same sequence for the odontology context.
        /// </summary>
        private async Task SalvarComAuditoria(SmartDbOdontoContext contexto)
        {
            _auditoria.IniciaQuery();
            await contexto.SaveChangesAsync();
            _auditoria.RealizaAuditoria();
        }

        /// <summary>
        /// Rejects a null or empty list before touching the database. editOpr true runs removal
        /// mode, which only deletes stored items missing from the list and never inserts or changes
        /// values; false or null runs add/update mode, which never deletes.
        /// </summary>
        public async Task<List<DTOOrcamentoItem>> SalvarItemOrcamento(
            List<DTOOrcamentoItem> dtoIops,
            int orpNum,
            int? encId,
            bool? editOpr = false
            )
        {
            if (dtoIops == null || !dtoIops.Any())
            {
                throw new SmartWarningException("Lista de itens inválida");
            }

            using var contexto = _smartDbOrpContext.CreateDbContext();
            using var contextoOdonto = _smartDbOdontoContext.CreateDbContext();

            // The budget must already be committed, because this is a separate context; its number
            // and OrpDthr feed new items.
            var orp = contexto.Orps
                .FirstOrDefault(x => x.OrpNum == orpNum)
                ?? throw new SmartWarningException("Orçamento não encontrado.");

            List<DTOOrcamentoItem> itens = new();

            if (editOpr.GetValueOrDefault())
            {
                itens = await RemoverItensExistentes(contexto, contextoOdonto, orpNum, dtoIops);
            }
            else
            {
                itens = await AtualizarOuInserirItens(contexto, contextoOdonto, dtoIops, orp);
            }

            return itens;
        }

        /// <summary>
        /// Position is the key: element i (counting from 0) is matched to the stored item with
        /// IopNum i+1 and the same IopSmkCod. A match only gets its IopValor updated; otherwise a
        /// new item numbered i+1 is inserted. Example: for three elements the numbers 1, 2 and 3
        /// are checked in order, and if stored item 2 has the same procedure code only its value
        /// changes.
        /// </summary>
        private async Task<List<DTOOrcamentoItem>> AtualizarOuInserirItens(SmartDbOrpContext contexto, SmartDbOdontoContext contextoOdonto, List<DTOOrcamentoItem> dtoIops, Orp orp)
        {
            List<DTOOrcamentoItem> itens = new();
            for (int i = 0; i < dtoIops.Count; i++)
            {
                var dtoIop = dtoIops[i];
                var iop = contexto.Iops.FirstOrDefault(x => x.IopOrpNum == orp.OrpNum && x.IopNum == (i + 1) && x.IopSmkCod == dtoIop.IopSmkCod);
                if (iop is null)
                {
                    Database.Models.Iop newIop = CriarIop(dtoIop, orp, i + 1);
                    contexto.Iops.Add(newIop);
                    // Each new item is saved on its own, so it exists before its plan row is
                    // pointed at it.
                    await SalvarComAuditoria(contexto);

                    // A null plan code compares as false here, so items without a plan skip
                    // linking.
                    if (dtoIop.OdontoPlanoCod > 0)
                    {
                        await AtualizaOdontoPlano(dtoIop.OdontoPlanoCod, newIop);
                    }

                    itens.Add(newIop.Map<Database.Models.Iop, DTOOrcamentoItem>());
                }
                else
                {
                    // Only the value is taken from the DTO for existing items; all other DTO
                    // fields are ignored.
                    iop.IopValor = dtoIop.IopValor;
                    contexto.Update(iop);
                    await SalvarComAuditoria(contexto);

                    itens.Add(iop.Map<Database.Models.Iop, DTOOrcamentoItem>());
                }
            }

            return itens;
        }

        /// <summary>
        /// Keeps stored items whose IopNum appears in the list and deletes the others, first
        /// releasing any plan row that points at a deleted item by clearing its OrpNum and IopNum,
        /// which lets ValidarProcedimentosOdonto accept that plan again. Example: stored items 1,
        /// 2, 3 and a list carrying 1 and 3 remove item 2 and return 1 and 3, mapped from the
        /// stored rows.
        /// </summary>
        private async Task<List<DTOOrcamentoItem>> RemoverItensExistentes(SmartDbOrpContext contexto, SmartDbOdontoContext contextoOdonto, int orpNum, List<DTOOrcamentoItem> dtoIops)
        {
            var iopsExistentes = await contexto.Iops.Where(x => x.IopOrpNum == orpNum).ToListAsync();
            var idsMantidos = new HashSet<int>(dtoIops.Select(d => d.IopNum));

            List<DTOOrcamentoItem> itensQueFicam = new();

            foreach (var iop in iopsExistentes)
            {
                if (!idsMantidos.Contains(iop.IopNum))
                {
                    var plano = await contextoOdonto.OdontoPlanos
                        .FirstOrDefaultAsync(p => p.OrpNum == orpNum && p.IopNum == iop.IopNum);

                    if (plano is not null)
                    {
                        plano.OrpNum = null;
                        plano.IopNum = null;
                        contextoOdonto.OdontoPlanos.Update(plano);
                    }

                    contexto.Iops.Remove(iop);
                }
                else
                {
                    itensQueFicam.Add(iop.Map<Database.Models.Iop, DTOOrcamentoItem>());
                }
            }

            // Plan changes are committed first in their own save, so they persist even if the item
            // deletion save that follows throws.
            await SalvarComAuditoria(contextoOdonto);
            await SalvarComAuditoria(contexto);

            return itensQueFicam;
        }

        /// <summary>
        /// Starts from the mapped DTO and overrides the key and bookkeeping fields: budget number,
        /// position, current user, both dates from the budget's OrpDthr, a null table code and N
        /// flags.
        /// </summary>
        private Database.Models.Iop CriarIop(DTOOrcamentoItem dtoIop, Orp orp, int numero)
        {
            Database.Models.Iop newIop = dtoIop.Map<DTOOrcamentoItem, Database.Models.Iop>();
            newIop.IopOrpNum = orp.OrpNum;
            newIop.IopNum = numero;
            newIop.IopUsrLogin = claim.Usuario;
            newIop.IopUsrLoginLanc = claim.Usuario;
            newIop.IopDthrLanc = orp.OrpDthr;
            newIop.IopDthrAlter = orp.OrpDthr;
            newIop.IopTabCod = null;
            newIop.IopNoRecalc = "N";
            newIop.IopIndGeradoSmm = "N";
            newIop.IopValor = dtoIop.IopValor;
            return newIop;
        }

        /// <summary>
        /// Points the plan with this code at the item's budget and number; if no plan has the code
        /// nothing is written. Uses its own context and commits at once.
        /// </summary>
        private async Task AtualizaOdontoPlano(int? odontoPlanoCod, Database.Models.Iop iop)
        {
            await using var _contexto = _smartDbOdontoContext.CreateDbContext();

            var plano = await _contexto.OdontoPlanos.Where(o => o.PlanoCod == odontoPlanoCod).FirstOrDefaultAsync();

            if (plano is not null)
            {
                plano.OrpNum = iop.IopOrpNum;
                plano.IopNum = iop.IopNum;
                _auditoria.IniciaQuery();
                await _contexto.SaveChangesAsync();
                _auditoria.RealizaAuditoria();
            }
        }

        /// <summary>
        /// Returns code and name of Strs rows whose status is not I, whose code is not 999, whose
        /// StrTipoAtende is null or not N, and that no Gccs row refers to.
        /// </summary>
        public List<DTORecepcao> ListarRecepcaoAtendimento()
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            List<DTORecepcao> listaRetorno = new List<DTORecepcao>();
            var listaConvenio = _contexto.Strs
                .Where(str => (str.StrStatus != "I" && str.StrCod != "999")
                    && (str.StrTipoAtende == null || str.StrTipoAtende != "N")
                    && !_contexto.Gccs.Any(gcc => gcc.GccStrCod == str.StrCod)).AsNoTracking().ToList();

            for (int i = 0; i < listaConvenio.Count(); i++)
            {
                var Convenio = new DTORecepcao()
                {
                    StrCod = listaConvenio[i].StrCod,
                    StrNome = listaConvenio[i].StrNome
                };
                listaRetorno.Add(Convenio);
            }

            return listaRetorno;
        }

        /// <summary>
        /// Returns convênio codes and names ordered by name, excluding 999: status A always, status
        /// S only while some CnvLibs row for it has a limit later than the unit's current time.
        /// </summary>
        public List<DTOOrpCnvResumo> ListarConvenio()
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            List<DTOOrpCnvResumo> listadTOOrpCnvResumo = new List<DTOOrpCnvResumo>();

            var listaCnv = _contexto.Cnvs
            .Where(cnv => cnv.CnvCod != "999" &&
                  (cnv.CnvStat == "A" || (cnv.CnvStat == "S" && _contexto.CnvLibs.Any(lib => lib.CnvLibCnvCod == cnv.CnvCod && lib.CnvLibDthrLimite > _fusoHorario.ObterHoraUnidade()))))
            .OrderBy(cnv => cnv.CnvNome)
            .Select(cnv => new
            {
                CnvCod = cnv.CnvCod,
                CnvNome = cnv.CnvNome
            }).AsNoTracking().ToList();

            for (int i = 0; i < listaCnv.Count(); i++)
            {
                var eDTOOrpCnvResumo = new DTOOrpCnvResumo()
                {
                    CnvCod = listaCnv[i].CnvCod,
                    CnvNome = listaCnv[i].CnvNome
                };
                listadTOOrpCnvResumo.Add(eDTOOrpCnvResumo);
            }

            return listadTOOrpCnvResumo;
        }

        /// <summary>
        /// Returns every Plns row, unfiltered, reduced to code, convênio code and name.
        /// </summary>
        public List<DTOOrpPlnResumo> ListarPlano()
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            List<DTOOrpPlnResumo> listaOrpPlnResumo = new List<DTOOrpPlnResumo>();

            var listaPln = _contexto.Plns
                .AsNoTracking().ToList();

            for (int i = 0; i < listaPln.Count(); i++)
            {
                var dTOOrpPlnResumo = new DTOOrpPlnResumo()
                {
                    PlnCod = listaPln[i].PlnCod,
                    PlnCnvCod = listaPln[i].PlnCnvCod,
                    PlnNome = listaPln[i].PlnNome
                };
                listaOrpPlnResumo.Add(dTOOrpPlnResumo);
            }

            return listaOrpPlnResumo;
        }

        /// <summary>
        /// Only delivery locations with status A are listed.
        /// </summary>
        public List<DTOOrpLegResumo> ListarLocalEntrega()
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            List<DTOOrpLegResumo> listaOrpLegResumo = new List<DTOOrpLegResumo>();

            var listaLocalEntrega = _contexto.Legs
                .Where(x => x.LegStatus == "A")
                .AsNoTracking().ToList();

            for (int i = 0; i < listaLocalEntrega.Count(); i++)
            {
                var eDTOOrpLegResumo = new DTOOrpLegResumo()
                {
                    LegCod = listaLocalEntrega[i].LegCod,
                    LegDescr = listaLocalEntrega[i].LegDescr
                };
                listaOrpLegResumo.Add(eDTOOrpLegResumo);
            }

            return listaOrpLegResumo;
        }

        /// <summary>
        /// Logically deleted rows are always excluded. busca is trimmed and both sides upper-cased,
        /// matching anywhere in code or name; tdcCod adds an exact code filter, and the two combine
        /// with AND. Example: busca " abc " matches a code XABCY.
        /// </summary>
        public List<DTOTdc> ListarTdc(string busca, string? tdcCod = null)
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            IQueryable<Tdc> lista = _contexto.Tdcs.Where(x => x.TdcDelLogica != "S").AsQueryable();

            List<DTOTdc> retorno = new();

            if (!string.IsNullOrEmpty(busca))
            {
                lista = lista.Where(x => x.TdcCod.ToUpper().Contains(busca.Trim().ToUpper())
                || x.TdcNome.ToUpper().Contains(busca.Trim().ToUpper()));
            }
            if (!string.IsNullOrEmpty(tdcCod))
            {
                lista = lista.Where(x => x.TdcCod == tdcCod);
            }

            foreach (var item in lista.AsNoTracking().ToList())
            {
                var dto = item.Map<Tdc, DTOTdc>();
                retorno.Add(dto);
            }

            return retorno;
        }

        /// <summary>
        /// Runs one Buscar per number, in order, and keeps result[0]; a number with no match gives
        /// an empty list and indexing it throws, and a repeated number gives a repeated entry.
        /// </summary>
        public async Task<List<DTOOrcamento>> BuscaPorOrpNums(DTOOrcamento orcamento)
        {
            List<DTOOrcamento> resultados = new();

            if (orcamento.orpNums is not null && orcamento.orpNums.Length > 0)
            {
                foreach (var item in orcamento.orpNums)
                {
                    var orp = new DTOOrcamento()
                    {
                        OrpNum = item,
                        buscaResumida = orcamento.buscaResumida
                    };
                    var result = await Buscar(orp);
                    resultados.Add(result[0]);
                }
            }

            return resultados;
        }

        /// <summary>
        /// Inner join with Strs on OrpStrSolic, so budgets whose requesting code has no Strs row
        /// are never returned. Each filter applies only when its value is set, and all apply
        /// together.
        /// </summary>
        public async Task<List<DTOOrcamento>> Buscar(DTOOrcamento orcamento)
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            var query = _contexto.Orps.Join(_contexto.Strs,
                        orp => orp.OrpStrSolic,
                        str => str.StrCod,
                        (orp, str) => new
                        {
                            orp,
                            str
                        })
            .AsQueryable();

            if (orcamento.OrpNum != null && orcamento.OrpNum > 0)
            {
                query = query.Where(o => o.orp.OrpNum == orcamento.OrpNum);
            }

            if (orcamento.dataInicio.HasValue && orcamento.dataInicio != DateTime.MinValue)
            {
                // The start bound is midnight of the given day, whatever time was sent.
                DateTime dtInicio = orcamento.dataInicio.Value.Date;
                query = query.Where(o => o.orp.OrpDthr >= dtInicio);
            }

            if (orcamento.dataFim != null && orcamento.dataFim != DateTime.MinValue)
            {
                // The end bound is the last second of the given day; for example 10:15 becomes
                // 23:59:59 of the same date.
                DateTime dtFim = orcamento.dataFim.Value.Date.AddDays(1).AddSeconds(-1);
                query = query.Where(o => o.orp.OrpDthr <= dtFim);
            }
            if (orcamento.OrpPacReg > 0)
            {
                query = query.Where(o => o.orp.OrpPacReg == orcamento.OrpPacReg);
            }

            if (orcamento.OrpStatus.IsNullOrEmpty() == false)
            {
                query = query.Where(o => o.orp.OrpStatus == orcamento.OrpStatus);
            }

            if (orcamento.OrpNumExternoAlfa.IsNullOrEmpty() == false)
            {
                query = query.Where(o => o.orp.OrpNumExternoAlfa == orcamento.OrpNumExternoAlfa);
            }

            if (orcamento.OrpStrSolic.IsNullOrEmpty() == false)
            {
                query = query.Where(o => o.orp.OrpStrSolic == orcamento.OrpStrSolic);
            }


            List<DTOOrcamento> lista = new();
            // Results are loaded before the per-budget item loads, which each open their own
            // contexts.
            var resultado = query.AsNoTracking().ToList();

            foreach (var item in resultado)
            {
                var dto = item.orp.Map<Database.Models.Orp, DTOOrcamento>();
                dto.OrpStrSolicNome = item.str.StrNome;
                dto.OrpDthr = item.orp.OrpDthr;

                // Items are loaded only when buscaResumida is false, at a cost of several extra
                // queries per budget.
                if (orcamento.buscaResumida == false)
                {
                    dto.dtoIops = await BuscarItensOrcamento(item.orp.OrpNum);
                }

                lista.Add(dto);
            }

            return lista;
        }

        /// <summary>
        /// Inner join with Smks on code and also on equal type, so items without a Smks row of the
        /// same type are left out. For each item, BuscaDenteFdiAsync and BuscaLocalAsync then each
        /// open their own odontology context.
        /// </summary>
        private async Task<List<DTOOrcamentoItem>> BuscarItensOrcamento(int orpNum)
        {
            await using var _contexto = _smartDbOrpContext.CreateDbContext();

            var listaIop =
                await _contexto.Iops.Join(_contexto.Smks,
                        iop => iop.IopSmkCod,
                        smk => smk.SmkCod,
                        (iop, smk) => new
                        {
                            iop = iop,
                            smk = smk
                        })
                .Where(x => x.iop.IopSmkTipo == x.smk.SmkTipo
                && x.iop.IopOrpNum == orpNum)
                .Select(x => new
                {
                    iop = x.iop,
                    smk = x.smk
                })
                .AsNoTracking().ToListAsync();

            List<DTOOrcamentoItem> lista = new();

            foreach (var iopSmk in listaIop)
            {
                var itOrc = iopSmk.iop.Map<Database.Models.Iop, DTOOrcamentoItem>();
                itOrc.SmkNome = iopSmk.smk.SmkNome;
                itOrc.SmkRot = iopSmk.smk.SmkRot;

                itOrc.denteFdi = await BuscaDenteFdiAsync(iopSmk.iop.IopOrpNum, iopSmk.iop.IopNum);

                itOrc.local = await BuscaLocalAsync(iopSmk.iop.IopOrpNum, iopSmk.iop.IopNum);

                // Adicionar à lista
                lista.Add(itOrc);
            }

            return lista;
        }
        /// <summary>
        /// Finds the plan linked to the budget item; when it has a positive OdontoDenteCod, joins
        /// OdontoDentes to Dentes on DenteCod equal to DenteSu and returns that tooth's DenteFdi.
        /// Returns null when there is no plan or no tooth code.
        /// </summary>
        public async Task<int?> BuscaDenteFdiAsync(int orpNum, int iopNum)
        {
            await using var _contexto = _smartDbOdontoContext.CreateDbContext();

            var plano = await _contexto.OdontoPlanos
                .FirstOrDefaultAsync(x => x.OrpNum == orpNum && x.IopNum == iopNum);

            // The property pattern is false for a null plan as well as for a null or non-positive
            // code.
            if (plano?.OdontoDenteCod is > 0)
            {
                return await _contexto.OdontoDentes
                    .Join(_contexto.Dentes,
                        odontoDente => odontoDente.DenteCod,
                        dente => dente.DenteSu,
                        (odontoDente, dente) => new { odontoDente, dente })
                    .Where(x => x.odontoDente.OdontoDenteCod == plano.OdontoDenteCod)
                    .Select(x => x.dente.DenteFdi)
                    .FirstOrDefaultAsync();
            }

            return null;
        }

        /// <summary>
        /// Builds a location text for the item's plan by appending optional parts in a fixed order:
        /// faces, root, arch, hemiarch and sextant. An OdontoLocal description then replaces
        /// everything built so far, and OdontoLocalTexto is appended last with a leading space.
        /// Parts are joined without separators. Returns an empty string when no plan is linked, and
        /// null when a plan exists but no part applies.
        /// </summary>
        public async Task<string> BuscaLocalAsync(int orpNum, int iopNum)
        {
            await using var _contexto = _smartDbOdontoContext.CreateDbContext();

            var OdontoPlano = await _contexto.OdontoPlanos
                .FirstOrDefaultAsync(x => x.OrpNum == orpNum && x.IopNum == iopNum);

            if (OdontoPlano == null)
            {
                return string.Empty;
            }

            // Starts as null; string += treats null as empty, so the first part needs no special
            // case.
            string? local = null;
            // Faces are read only for plans tied to a tooth.
            if (OdontoPlano.OdontoDenteCod > 0)
            {
                var DenteFace = await _contexto.OdontoPlanoDenteFaces
                                        .Where(f => f.OdontoPlano == OdontoPlano.PlanoCod)
                                        .FirstOrDefaultAsync();

                if (DenteFace is not null)
                {
                    var face = DenteFace.Map<OdontoPlanoDenteFace, DTOOdontoPlanoDenteFace>();

                    // Each face flag set on the mapped face row triggers ConcatenaLocalAsync,
                    // which reads a property of the same name from the OdontoPlanos row. Example:
                    // Left and Top set give ", Left, Top", then "Face(s) , Left, Top".
                    if (face.FaceLeft) local += await ConcatenaLocalAsync(nameof(DenteFace.DenteFaceLeft));
                    if (face.FaceRight) local += await ConcatenaLocalAsync(nameof(DenteFace.DenteFaceRight));
                    if (face.FaceTop) local += await ConcatenaLocalAsync(nameof(DenteFace.DenteFaceTop));
                    if (face.FaceLow) local += await ConcatenaLocalAsync(nameof(DenteFace.DenteFaceLow));
                    if (face.FaceCenter) local += await ConcatenaLocalAsync(nameof(DenteFace.DenteFaceCenter));
                    if (face.FaceFundo) local += await ConcatenaLocalAsync(nameof(DenteFace.DenteFaceFundo));

                    if (!string.IsNullOrEmpty(local))
                    {
                        local = $"Face(s) {local}";
                    }
                }
            }

            // Root: OdontoRaizs joined to Dentes on DenteRaizCod equal to DenteSu gives a tooth
            // number, appended as "Raiz" plus that number.
            if (OdontoPlano.OdontoRaizCod > 0)
            {
                var dente = await _contexto.OdontoRaizs
                    .Join(_contexto.Dentes,
                        r => r.DenteRaizCod,
                        d => d.DenteSu,
                        (r, d) => new { r, d })
                    .Where(x => x.r.OdontoRaizCod == OdontoPlano.OdontoRaizCod)
                    .Select(x => x.d.DenteFdi)
                    .FirstOrDefaultAsync();

                if (dente > 0)
                {
                    local += $"Raiz {dente.ToString()}";
                }
            }

            if (OdontoPlano.OdontoArcadaCod > 0)
            {
                var arcada = await _contexto.OdontoArcada
                    .Join(_contexto.DenteArcada,
                        odontoArcada => odontoArcada.ArcadaCod,
                        arcada => arcada.ArcadaCod,
                        (odontoArcada, arcada) => new { odontoArcada, arcada })
                    .Where(x => x.odontoArcada.OdontoArcadaCod == OdontoPlano.OdontoArcadaCod)
                    .Select(x => x.arcada.ArcadaNome)
                    .FirstOrDefaultAsync();

                if (!string.IsNullOrEmpty(arcada))
                {
                    local += $"Arcada {arcada}";
                }
            }

            if (OdontoPlano.OdontoHemiarcoCod > 0)
            {
                var hemicaro = await _contexto.OdontoHemiarcos
                    .Join(_contexto.DenteHemiarcos,
                        odontoHemiarco => odontoHemiarco.HemiarcoCod,
                        hemiarco => hemiarco.HemiarcoCod,
                        (odontoHemiarco, hemiarco) => new { odontoHemiarco, hemiarco })
                    .Where(x => x.odontoHemiarco.OdontoHemiarcoCod == OdontoPlano.OdontoHemiarcoCod)
                    .Select(x => x.hemiarco.HemiarcoNome)
                    .FirstOrDefaultAsync();

                if (!string.IsNullOrEmpty(hemicaro))
                {
                    local += $"Hemiarco {hemicaro}";
                }
            }

            if (OdontoPlano.OdontoSextanteCod > 0)
            {
                var sextante = await _contexto.OdontoSextantes
                   .Join(_contexto.DenteSextantes,
                        odontoSextante => odontoSextante.SextanteCod,
                        sextante => sextante.DenteSextanteCod,
                        (odontoSextante, sextante) => new { odontoSextante, sextante })
                   .Where(x => x.odontoSextante.OdontoSextanteCod == OdontoPlano.OdontoSextanteCod)
                   .Select(x => x.sextante.DenteSextanteNome)
                   .FirstOrDefaultAsync();

                if (!string.IsNullOrEmpty(sextante))
                {
                    local += $"Sextante {sextante}";
                }
            }

            // Uses = rather than +=, so a found description discards any faces, root, arch,
            // hemiarch or sextant text built above.
            if (OdontoPlano.OdontoLocalCod > 0)
            {
                var LocalDescricao = await _contexto.OdontoLocals
                    .Where(x => x.OdontoLocalId == OdontoPlano.OdontoLocalCod)
                    .Select(x => x.OdontoLocalDescr)
                    .FirstOrDefaultAsync();

                if (!string.IsNullOrEmpty(LocalDescricao))
                {
                    local = $"{LocalDescricao}";
                }
            }

            if (!string.IsNullOrEmpty(OdontoPlano.OdontoLocalTexto))
            {
                local += $" {OdontoPlano.OdontoLocalTexto}";
            }

            return local;

            // Local function capturing _contexto and OdontoPlano; it runs one query per call and
            // reads the property by reflection, so the OdontoPlanos entity must have a property
            // with exactly that name.
            async Task<string> ConcatenaLocalAsync(string propName)
            {
                var info = await _contexto.OdontoPlanos
                    .Where(x => x.PlanoCod == OdontoPlano.PlanoCod)
                    .Select(x => x.GetType().GetProperty(propName)!.GetValue(x, null))
                    .FirstOrDefaultAsync();

                // Only a value whose text parses as boolean true adds the face; the prefix
                // DenteFace is removed, so DenteFaceLeft becomes ", Left".
                return bool.TryParse(info?.ToString(), out var isFace) && isFace ? $", {propName.Replace("DenteFace", "")}" : string.Empty;
            }
        }

        /// <summary>
        /// A null base date becomes today in the unit's time. With a StrVals row for the code, its
        /// NumDiasVal is added, for example 30 days later than the base; without one the base is
        /// returned unchanged. An empty code throws.
        /// </summary>
        public DateOnly obterDataValidadeOrp(string strCod, DateOnly? dataBase)
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            if (dataBase is null)
            {
                dataBase = DateOnly.FromDateTime(_fusoHorario.ObterHoraUnidade());
            }

            if (strCod.IsNullOrEmpty()) throw new SmartWarningException("É necessário informar o codigo do setor.");

            var strVal = _contexto.StrVals.Where(x => x.StrCod == strCod).FirstOrDefault();

            if (strVal is null) return (DateOnly)dataBase;

            return ((DateOnly)dataBase).AddDays(strVal.NumDiasVal);
        }

        /// <summary>
        /// Loads the budget, sums its item values and sets payment status 999 when the discount
        /// motive is set and VerificaIsencao confirms it, or when the total is zero; &amp;&amp;
        /// binds tighter than ||, so a zero total alone is enough. The tracked entity is then
        /// passed to EnviaOrcamentoSigop.
        /// </summary>
        public DTOOrcamentoVelvibexConnect SincronizarVelvibexConnect(int orpNum)
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            var orc = _contexto.Orps.Where(o => o.OrpNum == orpNum).FirstOrDefault();

            if (orc is null) throw new SmartErrorException("Orçamento não encontrado");

            // Resolved from the service provider at call time rather than through the constructor.
            BLLVelvibexConnect _BLLVelvibexConnect = _serviceProvider.GetRequiredService<BLLVelvibexConnect>();

            // A null sum is treated as 0, which then takes the 999 branch.
            decimal valorTotal = _contexto.Iops.Where(x => x.IopOrpNum == orpNum).Select(x => x.IopValor).Sum() ?? 0;

            if (orc.OrpTdcMtvCod is not null && VerificaIsencao(orpNum) || valorTotal == 0.0M)
            {
                orc!.OrpPgtCodStatus = "999";
                _auditoria.IniciaQuery();
                _contexto.SaveChanges();
                _auditoria.RealizaAuditoria();
            }

            return _BLLVelvibexConnect.EnviaOrcamentoSigop(orc);
        }

        /// <summary>
        /// Returns every discount motive of the given Tdcs code, mapped one to one.
        /// </summary>
        public List<DTOMotivoDesconto> ListarMotivoDesconto(string tdcCod)
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            List<TdcMtv> listaTdcMtv = _contexto.TdcMtvs
                    .Where(t => t.TdcCod == tdcCod)
                    .AsNoTracking().ToList();
            List<DTOMotivoDesconto> DTOMotivoDescontoList = new();

            foreach (var item in listaTdcMtv)
            {
                DTOMotivoDescontoList.Add(item.Map<TdcMtv, DTOMotivoDesconto>());
            }

            return DTOMotivoDescontoList;
        }

        /// <summary>
        /// Follows Pexs by Osm serie and number, then Exms by procedure code and type, then Exss by
        /// the same patient, Pex date and exam, then Orps by ExsOrpNum. A missing step yields a
        /// new, empty Orp rather than null; the last lookup itself yields null when no budget has
        /// that number.
        /// </summary>
        public Database.Models.Orp obterOrcamentoVinculadoPexRcl(int osmSerie, int osmNum, string smkCod, string smkTipo)
        {
            using var _contexto = _smartDbPedidoExameContext.CreateDbContext();

            var validaPex = _contexto.Pexs.Where(x => x.PexOsmSerie == osmSerie && x.PexOsmNum == osmNum).FirstOrDefault();

            Database.Models.Orp orp = new();

            if (validaPex is not null)
            {
                var exm = _contexto.Exms.Where(x => x.ExmSmkCod == smkCod && x.ExmSmkTipo == smkTipo).FirstOrDefault();

                if (exm is null)
                {
                    return orp;
                }

                var exs = _contexto.Exss.Where(x => x.ExsPexPac == validaPex.PexPac
                                                 && x.ExsPexDthr == validaPex.PexDthr
                                                 && x.ExsExmCod == exm.ExmCod)
                                                 .FirstOrDefault();

                if (exs is not null)
                {

                    if (exs.ExsOrpNum > 0)
                    {

                        // A separate context is opened because budgets are in the Orp database,
                        // not the order one.
                        orp = _smartDbOrpContext.CreateDbContext().Orps.Where(x => x.OrpNum == exs.ExsOrpNum)
                        .FirstOrDefault();
                    }
                }
            }

            return orp;
        }

        /// <summary>
        /// Returns the status row for the code, or null when none exists.
        /// </summary>
        public Database.Models.StatusPgtOrc StatusPgtoOrc(string CodStatus)
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();
            var statusPgtOrc = _contexto.StatusPgtOrcs
                .Where(x => x.CodStatus == CodStatus)
                .FirstOrDefault();

            if (!(statusPgtOrc is null))
            {
                return statusPgtOrc;
            }

            return null;
        }

        /// <summary>
        /// Requires a positive OrpNum and a non-empty item list. An approved (P) budget is blocked
        /// only when WEB/PXCONORC is S and it is synchronized. The header gets status N, the user
        /// and DateTime.Now (server local time, not the unit time used elsewhere); each listed
        /// item, found by uniqueId as IopNum, gets status N.
        /// </summary>
        public DTOOrcamentoCancelar CancelarOrcamento(DTOOrcamentoCancelar dtoOrp)
        {

            using var _contexto = _smartDbOrpContext.CreateDbContext();

            if (dtoOrp.OrpNum > 0)
            {
                var orp = _contexto.Orps.Where(x => x.OrpNum == dtoOrp.OrpNum).FirstOrDefault();

                if (orp!.OrpStatus == "P" && _ini.GetIni("WEB", "PXCONORC", "") == "S" && orp!.SincronizadoSigop == "S")
                {
                    throw new SmartWarningException("490 - O orçamento não pode ser cancelado pois foi aprovado e integrado com o Sigop.");
                }

                // Checked after the status rule and before any change is made.
                if (dtoOrp.dtoIops == null || !dtoOrp.dtoIops.Any())
                {
                    throw new SmartErrorException("Sem itens no orçamento para serem cancelados.");
                }


                orp.OrpStatus = "N";
                orp.OrpLoginCanc = claim.Usuario;
                orp.OrpCancDt = DateTime.Now;

                for (int i = 0; i < dtoOrp.dtoIops.Count; i++)
                {
                    var dtoIop = dtoOrp.dtoIops[i];
                    var iop = _contexto.Iops.Where(x => x.IopOrpNum == orp.OrpNum
                            && x.IopNum == dtoIop.uniqueId)
                            .ToList()
                            .FirstOrDefault();
                    iop.IopStatus = "N";
                    _contexto.Iops.Update(iop);
                }

                // A single save covers the header and all items, so they are written together.
                _contexto.Update(orp);
                _auditoria.IniciaQuery();
                _contexto.SaveChanges();
                _auditoria.RealizaAuditoria();

                return dtoOrp;
            }
            throw new SmartErrorException("Orçamento não existe.");

        }

        /// <summary>
        /// Returns an empty string when the budget may be executed, otherwise throws a warning with
        /// the reason. A payment status equal to the EXEORPSP setting skips every check. Otherwise
        /// status A or N is rejected; with PXCONORC S, an empty payment status, an unknown code or
        /// Executavel other than S is also rejected. Any other status with PXCONORC not S passes.
        /// </summary>
        public async Task<string> ValidaAprovacaoOrcamento(int orpNum)
        {
            await using var _contexto = _smartDbOrpContext.CreateDbContext();

            var orcamento = await _contexto.Orps.AsNoTracking().Where(o => o.OrpNum == orpNum).Select(x => new
            {
                x.OrpStatus,
                x.OrpPgtCodStatus
            }).FirstOrDefaultAsync() ?? throw new SmartWarningException("Plano de trabalho não orçado");

            if (orcamento.OrpPgtCodStatus != _ini.GetIni("SMART", "EXEORPSP", ""))
            {
                if (orcamento.OrpStatus == "A")
                {
                    throw new SmartWarningException("Orçamento aguardando aprovação.");
                }

                if (orcamento.OrpStatus == "N")
                {
                    throw new SmartWarningException("Orçamento não aprovado.");
                }

                if (_ini.GetIni("WEB", "PXCONORC", "") == "S")
                {

                    if (string.IsNullOrEmpty(orcamento.OrpPgtCodStatus))
                    {
                        throw new SmartWarningException("Orçamento aguardando retorno do Sigop.");
                    }

                    var statusOrc = await _contexto.StatusPgtOrcs.AsNoTracking().Where(x => x.CodStatus == orcamento.OrpPgtCodStatus)
                        .Select(x => new
                        {
                            x.Executavel
                        }).FirstOrDefaultAsync() ?? throw new SmartWarningException("Orçamento com status de pagamento desconhecido.");

                    if (statusOrc.Executavel != "S")
                    {
                        throw new SmartWarningException("Registro não pode ser executado devido ao status do pagamento do Orçamento.");
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Throws when the budget is missing; true when a TdcMtvs row has the budget's motive code
        /// and TdcMtvPago S. The match uses the motive code only, not TdcCod.
        /// </summary>
        public bool VerificaIsencao(int orpNum)
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            var orcamento = _contexto.Orps.Where(o => o.OrpNum == orpNum).FirstOrDefault();

            if (orcamento is null)
            {
                throw new SmartErrorException("Orçamento não encontrado");
            }

            return _contexto.TdcMtvs.Any(mtv => mtv.TdcMtvCod == orcamento.OrpTdcMtvCod && mtv.TdcMtvPago == "S");
        }
    }
}
