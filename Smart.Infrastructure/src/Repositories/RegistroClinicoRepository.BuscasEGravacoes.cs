/*
 * Looks up clinical-record rows and the rows around them (service, patient, order, provider,
 * attributes, layouts) by exact composite keys through the shared SmartDbContext, and stages
 * inserts, updates and deletes on that same context. Each Adicionar, Atualizar and Remover method
 * only marks entities in the change tracker, and this file never calls SaveChanges, so nothing
 * reaches the database until the caller saves the context. Many public methods are thin aliases
 * over a few core lookups, mainly BuscarRclPorChaveAsync, BuscarSmkPorCodigoAsync,
 * BuscarPacientePorRegistroAsync and BuscarSmmAsync. The four-field record key (patient, type
 * code, code, date-time) recurs in the Rcl, Rda, Rcd, PexRcl and OdontoPlanoRcl queries. Helper
 * repositories are built on the same context per call, and one lookup opens a separate short-lived
 * context for an archive database.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Impressao;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Infrastructure.Persistence.Repositories.Clinico;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Lookups by key and the writes of the clinical-record services. Rcl, Rcd, Rda, Smm, Osm,
    /// Ldw/Lwdw and IniUsr come back tracked, since the callers change them and commit through the
    /// unit of work; the rest is read with AsNoTracking.
    /// </summary>
    public partial class RegistroClinicoRepository
    {
        /// <summary>
        /// The one context behind every query and staged write here; it is also handed to the
        /// DiagnosticoRepository and GratuidadeRepository instances built below, so their reads
        /// share its change tracker.
        /// </summary>
        private readonly SmartDbContext _context;
        /// <summary>
        /// Supplies _tipoBanco, the database type that BuscarCdgEmCaxAsync passes to ConexaoBanco
        /// together with the Cax row.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;
        private readonly IContadorTabelaRepository _contadorTabelaRepository;

        /// <summary>
        /// Stores the injected dependencies as given, with no null checks.
        /// </summary>
        public RegistroClinicoRepository(SmartDbContext context, InfoBancoService infoBancoService, IContadorTabelaRepository contadorTabelaRepository)
        {
            _context = context;
            _infoBancoService = infoBancoService;
            _contadorTabelaRepository = contadorTabelaRepository;
        }

        /// <summary>
        /// Tracked lookup on the full record key: patient, type code, code and date-time must all
        /// match exactly, the date-time to the stored precision. It returns null when no row
        /// matches. BuscarRclAsync, BuscarRegistroExistenteAsync and BuscarRclComSmkAsync all go
        /// through it.
        /// </summary>
        public async Task<Rcl> BuscarRclPorChaveAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            return await _context.Rcls
                .FirstOrDefaultAsync(x => x.RclPac == rclPac && x.RclTpcod == rclTpCod && x.RclCod == rclCod && x.RclDthr == rclDthr);
        }

        /// <summary>
        /// The same tracked lookup under a nullable return type.
        /// </summary>
        public async Task<Rcl?> BuscarRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            return await BuscarRclPorChaveAsync(rclPac, rclTpcod, rclCod, rclDthr);
        }

        /// <summary>
        /// Untracked copy keyed from a DTORclPkRequest, so edits made to the result are not saved.
        /// </summary>
        public async Task<Rcl> BuscarRclParaValidacaoBloqueioAsync(DTORclPkRequest dtoRclPkRequest)
        {
            return await _context.Rcls
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.RclPac == dtoRclPkRequest.rclPac
                                       && x.RclTpcod == dtoRclPkRequest.rclTpCod
                                       && x.RclCod == dtoRclPkRequest.rclCod
                                       && x.RclDthr == dtoRclPkRequest.rclDthr);
        }

        /// <summary>
        /// Null when the request does not carry the full record key.
        /// </summary>
        public async Task<Rcl> BuscarRclParaNexodataAsync(DTOImpressao dtoImpressao)
        {
            // Only patient and date are checked before querying. Type and code go into the query
            // as they are.
            if (dtoImpressao.RclPac == null || dtoImpressao.RclDthr == null)
                return null;

            return await _context.Rcls
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.RclPac == dtoImpressao.RclPac
                                       && x.RclTpcod == dtoImpressao.RclTpcod
                                       && x.RclCod == dtoImpressao.RclCod
                                       && x.RclDthr == dtoImpressao.RclDthr);
        }

        /// <summary>
        /// Untracked lookup keyed from a DTORegistroClinico; unlike BuscarRclPorChaveAsync, changes
        /// to the result are not saved.
        /// </summary>
        public async Task<Rcl> BuscarRclPorDtoAsync(DTORegistroClinico dtoRcl)
        {
            return await _context.Rcls
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.RclPac == dtoRcl.RclPac
                                       && x.RclTpcod == dtoRcl.RclTpcod
                                       && x.RclCod == dtoRcl.RclCod
                                       && x.RclDthr == dtoRcl.RclDthr);
        }

        /// <summary>
        /// The record and its patient come back tracked, so the caller's changes are saved on
        /// commit. Smk is looked up by the stored record's own code and type; with no record, all
        /// three are null.
        /// </summary>
        public async Task<(Rcl Rcl, Smk Smk, Pac Pac)> BuscarRegistroExistenteAsync(DTORegistroClinico dto)
        {
            var rcl = await BuscarRclPorChaveAsync(dto.RclPac, dto.RclTpcod, dto.RclCod, dto.RclDthr);
            if (rcl == null)
                return (null, null, null);

            // The service is keyed from the stored row rather than from the DTO, and comes back
            // untracked because BuscarSmkPorCodigoAsync uses AsNoTracking.
            var smk = await BuscarSmkPorCodigoAsync(rcl.RclCod, rcl.RclTpcod);
            // Tracked query, unlike BuscarPacientePorRegistroAsync. Pac can still be null here
            // while rcl is set, when no patient row has that register.
            var pac = await _context.Pacs.FirstOrDefaultAsync(x => x.PacReg == rcl.RclPac);
            return (rcl, smk, pac);
        }

        /// <summary>
        /// Either half is null when the record or its service definition is missing.
        /// </summary>
        public async Task<(Rcl? rcl, Smk? smk)> BuscarRclComSmkAsync(DTORclCancelamento dtoCancelamento)
        {
            // Goes through the tracked core lookup, so the cancelling caller's changes to rcl are
            // saved on commit, while the Smk beside it is untracked.
            var rcl = await BuscarRclPorChaveAsync(dtoCancelamento.RclPac, dtoCancelamento.RclTpCod, dtoCancelamento.RclCod, dtoCancelamento.RclDthr);
            if (rcl == null)
                return (null, null);

            return (rcl, await BuscarSmkPorCodigoAsync(rcl.RclCod, rcl.RclTpcod));
        }

        /// <summary>
        /// Matches the order item and the form; when the item has several records, the newest comes
        /// first.
        /// </summary>
        public async Task<Rcl?> BuscarRclPorItemOsAsync(short osmSerie, int osmNum, int smmNum, string rclTpcod, string rclCod)
        {
            // Tracked query. Example: with records at 08:00 and 10:30 for the same item and form,
            // the descending order makes FirstOrDefault return the 10:30 one.
            return await _context.Rcls
                .Where(x => x.RclOsmSerie == osmSerie && x.RclOsm == osmNum && x.RclSmm == smmNum
                         && x.RclTpcod == rclTpcod && x.RclCod == rclCod)
                .OrderByDescending(x => x.RclDthr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// AddAsync only stages the insert; the row is written when the context saves.
        /// </summary>
        public async Task AdicionarRclAsync(Rcl rcl) => await _context.Rcls.AddAsync(rcl);

        /// <summary>
        /// Update marks the entity, and the entities reachable from it, as modified, so all columns
        /// are written on save even when the entity was loaded untracked.
        /// </summary>
        public async Task AtualizarRclAsync(Rcl rcl) => _context.Rcls.Update(rcl);

        /// <summary>
        /// Untracked user by exact login; null when none matches.
        /// </summary>
        public async Task<Usr> BuscarUsuarioPorLoginAsync(string usrLogin)
        {
            return await _context.Usrs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.UsrLogin == usrLogin);
        }

        /// <summary>
        /// Alias delegating to GetPsvByUsuarioAsync.
        /// </summary>
        public async Task<Psv?> BuscarPrestadorPorUsuarioAsync(string usrLogin) => await GetPsvByUsuarioAsync(usrLogin);

        /// <summary>
        /// Second alias, chained through BuscarPrestadorPorUsuarioAsync.
        /// </summary>
        public async Task<Psv?> BuscarPrestadorAtualAsync(string usrLogin) => await BuscarPrestadorPorUsuarioAsync(usrLogin);

        /// <summary>
        /// A provider is qualified for a service when a Hab row links him to the service's
        /// classification (Smk.SmkCtf).
        /// </summary>
        public async Task<bool> VerificarHabilitacaoPrestadorAsync(int psvCod, string smkTipo, string smkCod)
        {
            // The join requires both the classification code (SmkCtf = HabCtf) and its type
            // (HabTpctf = SmkTipo) to match, so a Hab row for the same code under another type
            // does not qualify. A service that does not exist also yields false.
            return await (from s in _context.Smks
                          join h in _context.Habs on s.SmkCtf equals h.HabCtf
                          where s.SmkTipo == smkTipo && s.SmkCod == smkCod
                             && h.HabMed == psvCod && h.HabTpctf == s.SmkTipo
                          select h)
                          .AnyAsync();
        }

        /// <summary>
        /// Untracked document by id; null when missing.
        /// </summary>
        public async Task<NexoDoc> BuscarNexoDocPorIdAsync(int nexoDocId)
        {
            return await _context.NexoDocs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.NexoDocId == nexoDocId);
        }

        /// <summary>
        /// Reads Cdg from the main database; BuscarCdgEmCaxAsync reads the same kind of row from an
        /// archive database instead.
        /// </summary>
        public async Task<Cdg> BuscarCdgAsync(int cdgSerie, int cdgNum)
        {
            return await _context.Cdgs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CdgSerie == cdgSerie && x.CdgNum == cdgNum);
        }

        /// <summary>
        /// Untracked Cax by id. Its row is what BuscarCdgEmCaxAsync needs to build the archive
        /// connection.
        /// </summary>
        public async Task<Cax> BuscarCaxPorIdAsync(int caxId)
        {
            return await _context.Caxs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CaxId == caxId);
        }

        /// <summary>
        /// Reads the signed document from the archive database the Cax row points to, through a
        /// context opened for that connection only.
        /// </summary>
        public async Task<Cdg> BuscarCdgEmCaxAsync(Cax cax, short? cdgSerie, int? cdgNum)
        {
            // The connection is built from the Cax row plus the database type, so each call can
            // reach a different archive database.
            var conexao = new ConexaoBanco(cax, _infoBancoService._tipoBanco);
            // The context is disposed when the method returns. The result is read untracked, so
            // the returned Cdg is a detached object still usable after disposal.
            using var smartCax = new SmartDbCaxContext(conexao);

            // Series and number are nullable here and are compared as given.
            return await smartCax.Cdg
                .AsNoTracking()
                .Where(x => x.CdgSerie == cdgSerie && x.CdgNum == cdgNum)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Not tracked: callers fill the template's placeholders in the returned text, which must
        /// not be saved back.
        /// </summary>
        public async Task<Ldf> BuscarLdfPorSmkAsync(string smkCod)
        {
            // Matches on the service code only, with no type filter and no ordering.
            return await _context.Ldfs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.LdfSmk == smkCod);
        }

        /// <summary>
        /// Core untracked service lookup on code plus type. The aliases below and
        /// BuscarRegistroExistenteAsync go through it.
        /// </summary>
        public async Task<Smk> BuscarSmkPorCodigoAsync(string smkCod, string smkTipo)
        {
            return await _context.Smks
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.SmkCod == smkCod && x.SmkTipo == smkTipo);
        }

        /// <summary>
        /// Same service row; its classification (SmkCtf) is part of it.
        /// </summary>
        public async Task<Smk> BuscarSmkComCtfPorCodigoAsync(string smkCod, string smkTipo) => await BuscarSmkPorCodigoAsync(smkCod, smkTipo);

        /// <summary>
        /// Alias of BuscarSmkPorCodigoAsync.
        /// </summary>
        public async Task<Smk?> BuscarSmkParaWebDwAsync(string smkCod, string smkTipo) => await BuscarSmkPorCodigoAsync(smkCod, smkTipo);

        /// <summary>
        /// Takes code and type from the DTO's record fields.
        /// </summary>
        public async Task<Smk?> BuscarSmkPorRegistroClinicoAsync(DTORegistroClinico dto) => await BuscarSmkPorCodigoAsync(dto.RclCod, dto.RclTpcod);

        /// <summary>
        /// Code of the first service whose form is the antecedents one (SmkFichaClinica "A"), or
        /// null.
        /// </summary>
        public async Task<string> BuscarSmkCodigoAntecedenteAsync()
        {
            // Restricted to type "S". The order on SmkCod makes the pick repeatable: with codes
            // "A10" and "B02" both marked "A", "A10" comes back.
            return await _context.Smks
                .AsNoTracking()
                .Where(x => x.SmkTipo == "S" && x.SmkFichaClinica == "A")
                .OrderBy(x => x.SmkCod)
                .Select(x => x.SmkCod)
                .FirstOrDefaultAsync();
        }

        public async Task<Rda> BuscarRdaAsync(DTORegistroClinico dtoRcl)
        {
            // Untracked Rda keyed from the DTO.
            return await _context.Rdas
                .AsNoTracking()
                .FirstOrDefaultAsync(r => r.RdaRclPac == dtoRcl.RclPac && r.RdaRclTpcod == dtoRcl.RclTpcod
                                       && r.RdaRclCod == dtoRcl.RclCod && r.RdaRclDthr == dtoRcl.RclDthr);
        }

        public async Task<Rda?> BuscarRdaPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            // Tracked version on explicit key fields, so changes to the result are saved on
            // commit.
            return await _context.Rdas
                .FirstOrDefaultAsync(r => r.RdaRclPac == rclPac && r.RdaRclTpcod == rclTpcod
                                       && r.RdaRclCod == rclCod && r.RdaRclDthr == rclDthr);
        }

        public async Task<Rda?> BuscarRdaPorTranscrIdAsync(string rdaTranscrId)
        {
            // Tracked; first row with that transcription id, with no ordering.
            return await _context.Rdas.FirstOrDefaultAsync(r => r.RdaTranscrId == rdaTranscrId);
        }

        public async Task AdicionarRdaAsync(Rda rda) => await _context.Rdas.AddAsync(rda);

        public async Task AtualizarRdaAsync(Rda rda) => _context.Rdas.Update(rda);

        /// <summary>
        /// The key is the record's four fields plus descriptor and attribute; the value in chave is
        /// ignored.
        /// </summary>
        public async Task<Rcd?> BuscarRcdExistenteAsync(Rcd chave)
        {
            // Tracked, so a caller can change the found row in place or add a new one when null
            // comes back.
            return await _context.Rcds
                .FirstOrDefaultAsync(r => r.RcdRclPac == chave.RcdRclPac && r.RcdRclTpcod == chave.RcdRclTpcod
                                       && r.RcdRclCod == chave.RcdRclCod && r.RcdRclDthr == chave.RcdRclDthr
                                       && r.RcdDscCod == chave.RcdDscCod && r.RcdAtrNum == chave.RcdAtrNum);
        }

        /// <summary>
        /// Stages an insert only.
        /// </summary>
        public async Task AdicionarRcdAsync(Rcd rcd) => await _context.Rcds.AddAsync(rcd);

        public async Task AtualizarRcdAsync(Rcd rcd) => _context.Rcds.Update(rcd);

        public async Task<List<Rcd>> BuscarRcdsPorRegistroAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            // All values of one record, untracked and unordered.
            return await _context.Rcds
                .AsNoTracking()
                .Where(r => r.RcdRclPac == rclPac && r.RcdRclTpcod == rclTpCod && r.RcdRclCod == rclCod && r.RcdRclDthr == rclDthr)
                .ToListAsync();
        }

        public async Task<string?> BuscarResultadoAtributoAsync(int dscCod, int atrNum, int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            // Projects only RcdValor, so null comes back both when the row is missing and when its
            // value is null.
            return await _context.Rcds
                .AsNoTracking()
                .Where(r => r.RcdRclPac == rclPac && r.RcdRclTpcod == rclTpcod && r.RcdRclCod == rclCod && r.RcdRclDthr == rclDthr
                         && r.RcdDscCod == dscCod && r.RcdAtrNum == atrNum)
                .Select(r => r.RcdValor)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Attribute type (AtrTipo) of every attribute of the given descriptors, keyed by
        /// (descriptor, attribute) as the Rcd rows are.
        /// </summary>
        public async Task<Dictionary<(int dscCod, short atrNum), string>> BuscarTiposAtributosAsync(IEnumerable<int> dscCods)
        {
            // Distinct trims repeats from the list. The materialised list lets Contains be
            // translated into an IN filter on AtrDsc.
            var codigos = dscCods.Distinct().ToList();
            var atrs = await _context.Atrs
                .AsNoTracking()
                .Where(a => codigos.Contains(a.AtrDsc))
                .Select(a => new { a.AtrDsc, a.AtrNum, a.AtrTipo })
                .ToListAsync();

            var resultado = new Dictionary<(int dscCod, short atrNum), string>();
            // The indexer is used instead of Add, so a repeated (descriptor, number) pair does not
            // throw; the last one read wins.
            foreach (var a in atrs)
                resultado[(a.AtrDsc, a.AtrNum)] = a.AtrTipo;
            return resultado;
        }

        /// <summary>
        /// Not tracked: the web form service rewrites the mask of the returned attribute in place.
        /// </summary>
        public async Task<Atr> BuscarAtrAsync(int dscCod, int atrNum, string atrTipo)
        {
            // Both sides are upper-cased, so a request for type "t" matches a stored "T".
            return await _context.Atrs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.AtrDsc == dscCod && x.AtrNum == atrNum && x.AtrTipo.ToUpper() == atrTipo.ToUpper());
        }

        public async Task<Atr?> BuscarAtrPorDscNumAsync(int atrDsc, int atrNum)
        {
            // Unlike BuscarAtrAsync, the type is not part of the match.
            return await _context.Atrs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.AtrDsc == atrDsc && x.AtrNum == atrNum);
        }

        public async Task<Img?> BuscarImgPorCodigoAsync(int imgCod)
        {
            // Untracked image by code.
            return await _context.Imgs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.ImgCod == imgCod);
        }

        public async Task<Osm?> BuscarOsmPorChaveAsync(short osmSerie, int osmNum)
        {
            // Tracked order by series and number.
            return await _context.Osms.FirstOrDefaultAsync(o => o.OsmSerie == osmSerie && o.OsmNum == osmNum);
        }

        public async Task<Osm?> BuscarOsmAsync(short? osmSerie, int? osmNum)
        {
            // Same tracked lookup with nullable parameters, as the order fields of an Rcl are
            // passed.
            return await _context.Osms.FirstOrDefaultAsync(o => o.OsmSerie == osmSerie && o.OsmNum == osmNum);
        }

        /// <summary>
        /// Order of the patient's admission; the newest when the admission has several.
        /// </summary>
        public async Task<Osm?> BuscarOsmPorPacienteHospitalAsync(int pacReg, short? hspNum)
        {
            // Untracked. The descending OrderBy on OsmDthr picks the newest order of the
            // admission.
            return await _context.Osms
                .AsNoTracking()
                .Where(x => x.OsmPac == pacReg && x.OsmHspNum == hspNum)
                .OrderByDescending(x => x.OsmDthr)
                .FirstOrDefaultAsync();
        }

        public async Task<Pac?> BuscarPacientePorRegistroAsync(int pacReg)
        {
            // Untracked patient by register; BuscarPacienteAsync is an alias of it.
            return await _context.Pacs
                .AsNoTracking()
                .FirstOrDefaultAsync(p => p.PacReg == pacReg);
        }

        public async Task<Pac?> BuscarPacienteAsync(int pacReg) => await BuscarPacientePorRegistroAsync(pacReg);

        public async Task<Smm?> BuscarSmmPorOsmAsync(short osmSerie, int osmNum, int smmNum)
        {
            // Tracked order item by series, order number and item number.
            return await _context.Smms.FirstOrDefaultAsync(s => s.SmmOsmSerie == osmSerie && s.SmmOsm == osmNum && s.SmmNum == smmNum);
        }

        public async Task<Smm?> BuscarSmmAsync(short? osmSerie, int? osmNum, int? smmNum)
        {
            // Nullable overload, used by BuscarSmmPorRclAsync with the record's own order fields.
            return await _context.Smms.FirstOrDefaultAsync(s => s.SmmOsmSerie == osmSerie && s.SmmOsm == osmNum && s.SmmNum == smmNum);
        }

        /// <summary>
        /// Reads the order series, number and item from the record itself.
        /// </summary>
        public async Task<Smm?> BuscarSmmPorRclAsync(Rcl rcl) => await BuscarSmmAsync(rcl.RclOsmSerie, rcl.RclOsm, rcl.RclSmm);

        /// <summary>
        /// Marks every column of the item as modified for the next save.
        /// </summary>
        public async Task AtualizarSmmAsync(Smm smm) => _context.Smms.Update(smm);

        /// <summary>
        /// Stages an insert only.
        /// </summary>
        public async Task AdicionarAldAsync(Ald ald) => await _context.Alds.AddAsync(ald);

        public async Task AdicionarPexRclAsync(PexRcl pexRcl) => await _context.PexRcls.AddAsync(pexRcl);

        public async Task<List<PexRcl>> BuscarPexRclsPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            // The patient column compared here is PexRclPexPac, with the record's type, code and
            // date-time. Rows come back untracked.
            return await _context.PexRcls
                .AsNoTracking()
                .Where(x => x.PexRclPexPac == rclPac && x.PexRclRclTpcod == rclTpcod
                         && x.PexRclRclCod == rclCod && x.PexRclRclDthr == rclDthr)
                .ToListAsync();
        }

        /// <summary>
        /// Marks as released ("S") the exam lines the PexRcl rows point to (order patient, order
        /// time and item id).
        /// </summary>
        public async Task AtualizarExsIndLiberadoPorPexRclAsync(List<PexRcl> pexRcls)
        {
            // One query runs per PexRcl row. An empty list does nothing.
            foreach (var pexRcl in pexRcls)
            {
                // Exs rows are loaded tracked on purpose: the flag set below is written only when
                // the context saves.
                var exames = await _context.Exss
                    .Where(e => e.ExsPexPac == pexRcl.PexRclPexPac && e.ExsPexDthr == pexRcl.PexRclPexDthr
                             && e.ExsItemId == pexRcl.PexExsItemId)
                    .ToListAsync();
                foreach (var exs in exames)
                    exs.ExsIndLiberado = "S";
            }
        }

        /// <summary>
        /// Admission of the patient by number, or null.
        /// </summary>
        public async Task<Hsp?> BuscarHspPorPacienteAsync(int pacReg, short? hspNum)
        {
            // Untracked admission lookup on patient and admission number.
            return await _context.Hsps
                .AsNoTracking()
                .FirstOrDefaultAsync(h => h.HspPac == pacReg && h.HspNum == hspNum);
        }

        public async Task<List<OdontoPlanoRcl>> BuscarOdontoPlanoRclPorChaveAsync(DTORclPkRequest pkRcl)
        {
            // Untracked odontological plan lines of the record, unordered.
            return await _context.OdontoPlanoRcls
                .AsNoTracking()
                .Where(o => o.RclPac == pkRcl.rclPac && o.RclTpcod == pkRcl.rclTpCod
                         && o.RclCod == pkRcl.rclCod && o.RclDthr == pkRcl.rclDthr)
                .ToListAsync();
        }

        public async Task RemoverOdontoPlanoRclPorChaveAsync(DTORclPkRequest pkRcl)
        {
            // Loaded tracked, since RemoveRange needs tracked entities. The rows are deleted only
            // on save.
            var linhas = await _context.OdontoPlanoRcls
                .Where(o => o.RclPac == pkRcl.rclPac && o.RclTpcod == pkRcl.rclTpCod
                         && o.RclCod == pkRcl.rclCod && o.RclDthr == pkRcl.rclDthr)
                .ToListAsync();
            _context.OdontoPlanoRcls.RemoveRange(linhas);
        }

        /// <summary>
        /// Stages an insert; the key fields must already be set on the entity.
        /// </summary>
        public async Task InserirOdontoPlanoRclAsync(OdontoPlanoRcl entidade) => await _context.OdontoPlanoRcls.AddAsync(entidade);

        /// <summary>
        /// Contains over this array becomes an IN filter on IniCod in the query below.
        /// </summary>
        private static readonly string[] CodigosPreferenciaRcl = { "USR_LIBLD", "USR_CERTLD", "USR_BLQLD" };

        /// <summary>
        /// The user's three report-saving preferences (release, certify, lock), tracked so the
        /// caller can change their values.
        /// </summary>
        public async Task<List<IniUsr>> BuscarPreferenciasRclUsrAsync(string usrLogin)
        {
            // A user with none of these rows gets an empty list. Each row present comes back
            // tracked.
            return await _context.IniUsrs
                .Where(x => x.IniUsrLogin == usrLogin && CodigosPreferenciaRcl.Contains(x.IniCod))
                .ToListAsync();
        }

        /// <summary>
        /// Update on a preference row marks all its columns modified.
        /// </summary>
        public async Task AtualizarIniUsrAsync(IniUsr iniUsr) => _context.IniUsrs.Update(iniUsr);

        public async Task AdicionarIniUsrAsync(IniUsr iniUsr) => await _context.IniUsrs.AddAsync(iniUsr);

        /// <summary>
        /// Builds a DiagnosticoRepository on the same context for each call.
        /// </summary>
        public async Task<int?> ObterPacVersaoPorDataAsync(int pacReg, DateTime data) => await new DiagnosticoRepository(_context).ObterPacVersaoPorDataAsync(pacReg, data);

        /// <summary>
        /// Layouts of the form that are not deleted, each with its converted web layout when one
        /// exists (left join on type, code and number). Both are tracked, since the caller stamps
        /// and saves them.
        /// </summary>
        public async Task<List<(Ldw Ldw, Lwdw Lwdw)>> BuscarLdwsComLwdwAsync(string smkCod, string smkTipo)
        {
            // The group join followed by DefaultIfEmpty is a left join, so an Ldw with no matching
            // Lwdw still appears, with Lwdw null. Rows marked deleted ("S") are left out.
            var registros = await (from d in _context.Ldws
                                   join l in _context.Lwdws
                                       on new { Tipo = d.LdwSmkTipo, Cod = d.LdwSmkCod, Num = d.LdwNum }
                                       equals new { Tipo = l.LwdwSmkTipo, Cod = l.LwdwSmkCod, Num = l.LwdwNum }
                                       into lwdwJoin
                                   from l in lwdwJoin.DefaultIfEmpty()
                                   where d.LdwSmkCod == smkCod && d.LdwSmkTipo == smkTipo && d.LdwDelLogica != "S"
                                   select new { Ldw = d, Lwdw = l })
                                   .ToListAsync();

            // The query projects to an anonymous type, because tuple literals cannot appear in a
            // translated expression. The tuples are built in memory after the rows arrive.
            return registros.Select(x => (x.Ldw, x.Lwdw)).ToList();
        }

        /// <summary>
        /// Stages the new web layout; AtualizarLwdwAsync and AtualizarLdwAsync mark existing ones
        /// modified.
        /// </summary>
        public async Task AdicionarLwdwAsync(Lwdw lwdw) => await _context.Lwdws.AddAsync(lwdw);

        public async Task AtualizarLwdwAsync(Lwdw lwdw) => _context.Lwdws.Update(lwdw);

        public async Task AtualizarLdwAsync(Ldw ldw) => _context.Ldws.Update(ldw);

        /// <summary>
        /// Delegates to a GratuidadeRepository built on the same context.
        /// </summary>
        public async Task<SscSmkFree?> BuscarSmkFreeAsync(string smkCod, string smkTipo) => await new GratuidadeRepository(_context).BuscarSmkFreeAsync(smkCod, smkTipo);

        /// <summary>
        /// Also delegates to a new GratuidadeRepository on the same context, passing the arguments
        /// through unchanged.
        /// </summary>
        public async Task<int> ContarGratuidadeServico(string smkCod, string smkTipo, int pacReg, DateTime dtInicio, DateTime dtFimConsulta)
            => await new GratuidadeRepository(_context).ContarGratuidadeServico(smkCod, smkTipo, pacReg, dtInicio, dtFimConsulta);

        /// <summary>
        /// The patient's stored descriptor values (Vdf); the entity has no timestamp, so the row of
        /// the patient is returned as found.
        /// </summary>
        public async Task<Vdf?> BuscarVdfPorPacienteAsync(int pacReg)
        {
            // Untracked, first row found for the patient's register.
            return await _context.Vdfs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.VdfPacReg == pacReg);
        }

        public async Task<List<Dic>> BuscarDicsPorSmkAsync(string rclTpCod, string rclCod)
        {
            // Descriptor links of the form (type and code), untracked and unordered.
            return await _context.Dics
                .AsNoTracking()
                .Where(x => x.DicTpsmk == rclTpCod && x.DicSmk == rclCod)
                .ToListAsync();
        }

        public async Task<Cab?> BuscarCabPorNomeEBandaAsync(string cabNome, string cabBanda)
        {
            // Untracked match on name and band together; null when either differs.
            return await _context.Cabs
                .AsNoTracking()
                .FirstOrDefaultAsync(c => c.CabNome == cabNome && c.CabBanda == cabBanda);
        }
    }
}
