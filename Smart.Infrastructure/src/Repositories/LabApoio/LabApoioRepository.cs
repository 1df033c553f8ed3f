using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Laboratorio;
using Smart.Application.DTO.Paciente;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Paciente;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories.LabApoio
{
    /// <summary>
    /// Data of the support-laboratory import (patients, orders, results, samples) and of the
    /// price calculation that TabelaDePrecoService runs for it. Writes are staged in the context
    /// and saved by the caller's unit of work.
    /// </summary>
    public class LabApoioRepository : ILabApoioRepository
    {
        private readonly SmartDbContext _context;
        private readonly IDescritorRepository _descritorRepository;

        public LabApoioRepository(SmartDbContext context, IDescritorRepository descritorRepository)
        {
            _context = context;
            _descritorRepository = descritorRepository;
        }

        /// <summary>
        /// Writes the alphanumeric chart (the partner's LIS code) on the chart rows of that number.
        /// </summary>
        public async Task AtualizarNppAsync(long prontuario, string prontAlfa)
        {
            var npps = await _context.Npp.Where(n => n.NppPront == prontuario).ToListAsync();
            foreach (var npp in npps)
                npp.NppProntAlfa = prontAlfa;
        }

        /// <summary>
        /// Patient whose external record of slot tipo (1 to 4) is registro and whose name matches;
        /// null when none does.
        /// </summary>
        public async Task<DTOPaciente?> BuscarPorRegistroExterno(int tipo, int registro, string nome)
        {
            var query = _context.Pacs.AsNoTracking();
            query = tipo switch
            {
                1 => query.Where(p => p.PacRegExterno1 == registro),
                2 => query.Where(p => p.PacRegExterno2 == registro),
                3 => query.Where(p => p.PacRegExterno3 == registro),
                4 => query.Where(p => p.PacRegExterno4 == registro),
                _ => query.Where(p => false)
            };

            return PacDTOPaciente.ToDto(await FiltrarNome(query, nome).FirstOrDefaultAsync());
        }

        /// <summary>
        /// Patient of the active chart number in the given sector, when the name matches.
        /// </summary>
        public async Task<DTOPaciente?> BuscarPorNpp(int nRegistroOrigem, string sStrExterno, string sNomeTeste)
        {
            var query = from npp in _context.Npp
                        join pac in _context.Pacs on npp.NppPacReg equals pac.PacReg
                        where npp.NppPront == nRegistroOrigem && npp.NppStrCod == sStrExterno
                           && (npp.NppInativo == null || npp.NppInativo != "I")
                        select pac;

            return PacDTOPaciente.ToDto(await FiltrarNome(query.AsNoTracking(), sNomeTeste).FirstOrDefaultAsync());
        }

        /// <summary>
        /// Copies onto the patient the contact, address, insurance and body data the import
        /// brought; blank or missing values keep what is stored.
        /// </summary>
        public async Task AtualizarPacienteBasico(int pacReg, DTOPaciente pac)
        {
            var paciente = await _context.Pacs.FirstOrDefaultAsync(p => p.PacReg == pacReg);
            if (paciente == null)
                return;

            paciente.PacFone = Valor(pac.PacFone, paciente.PacFone);
            paciente.PacCelular = Valor(pac.PacCelular, paciente.PacCelular);
            paciente.PacEmail = Valor(pac.PacEmail, paciente.PacEmail);
            paciente.PacEnd = Valor(pac.PacEnd, paciente.PacEnd);
            paciente.PacCid = Valor(pac.PacCid, paciente.PacCid);
            paciente.PacUf = Valor(pac.PacUf, paciente.PacUf);
            paciente.PacCep = Valor(pac.PacCep, paciente.PacCep);
            paciente.PacNomeMae = Valor(pac.PacNomeMae, paciente.PacNomeMae);
            paciente.PacMcnv = Valor(pac.PacMcnv, paciente.PacMcnv);
            paciente.PacNumcpf = Valor(pac.PacNumcpf, paciente.PacNumcpf);
            paciente.PacNit = Valor(pac.PacNit, paciente.PacNit);
            paciente.PacPeso = pac.PacPeso ?? paciente.PacPeso;
            paciente.PacAlt = pac.PacAlt ?? paciente.PacAlt;
        }

        private static string? Valor(string? novo, string? atual) => string.IsNullOrWhiteSpace(novo) ? atual : novo;

        public async Task<DTOPaciente?> BuscarPorCpf(string p_sDocumento, string p_sSexo, DateTime? dtDataNascimento, string sNomeTeste)
        {
            var query = _context.Pacs.AsNoTracking().Where(p => p.PacNumcpf == p_sDocumento);
            return PacDTOPaciente.ToDto(await FiltrarDocumento(query, p_sSexo, dtDataNascimento, sNomeTeste).FirstOrDefaultAsync());
        }

        public async Task<DTOPaciente?> BuscarPorRg(string p_sDocumento, string p_sSexo, DateTime? dtDataNascimento, string sNomeTeste)
        {
            var query = _context.Pacs.AsNoTracking().Where(p => p.PacNumrg == p_sDocumento);
            return PacDTOPaciente.ToDto(await FiltrarDocumento(query, p_sSexo, dtDataNascimento, sNomeTeste).FirstOrDefaultAsync());
        }

        public async Task<DTOPaciente?> BuscarPorNit(string p_sDocumento, string p_sSexo, DateTime? dtDataNascimento, string sNomeTeste)
        {
            var query = _context.Pacs.AsNoTracking().Where(p => p.PacNit == p_sDocumento);
            return PacDTOPaciente.ToDto(await FiltrarDocumento(query, p_sSexo, dtDataNascimento, sNomeTeste).FirstOrDefaultAsync());
        }

        /// <summary>
        /// A document match counts only when the sex, the birth date (by day) and the name also
        /// match, each when given.
        /// </summary>
        private static IQueryable<Pac> FiltrarDocumento(IQueryable<Pac> query, string sexo, DateTime? nascimento, string nome)
        {
            if (!string.IsNullOrWhiteSpace(sexo))
                query = query.Where(p => p.PacSexo == sexo);
            if (nascimento.HasValue)
            {
                var dia = nascimento.Value.Date;
                var diaSeguinte = dia.AddDays(1);
                query = query.Where(p => p.PacNasc >= dia && p.PacNasc < diaSeguinte);
            }
            return FiltrarNome(query, nome);
        }

        /// <summary>
        /// The name is compared trimmed and in upper case; a blank name leaves the filter off.
        /// </summary>
        private static IQueryable<Pac> FiltrarNome(IQueryable<Pac> query, string nome)
        {
            if (string.IsNullOrWhiteSpace(nome))
                return query;

            var nomeBusca = nome.Trim().ToUpper();
            return query.Where(p => p.PacNome.Trim().ToUpper() == nomeBusca);
        }

        public async Task Update(Pac pac) => _context.Pacs.Update(pac);

        public async Task Insert(Pac pac) => await _context.Pacs.AddAsync(pac);

        public async Task InsertNpp(Npp npp) => await _context.Npp.AddAsync(npp);

        /// <summary>
        /// The configuration row; its CfgUf is the unit's state.
        /// </summary>
        public async Task<Cfg?> ObterUfPadraoAsync()
        {
            return await _context.Cfgs.AsNoTracking().FirstOrDefaultAsync();
        }

        /// <summary>
        /// The service when it is not inactive (SmkStatus "S").
        /// </summary>
        public async Task<Smk?> BuscarServicosAtivosAsync(string smkTipo, string smkCod)
        {
            return await _context.Smks
                .AsNoTracking()
                .FirstOrDefaultAsync(s => s.SmkTipo == smkTipo && s.SmkCod == smkCod
                                       && (s.SmkStatus == null || s.SmkStatus != "S"));
        }

        public async Task<Cnv?> BuscarConvenioPorCodigoAsync(string cnvCod)
        {
            return await _context.Cnvs.AsNoTracking().FirstOrDefaultAsync(c => c.CnvCod == cnvCod);
        }

        public async Task<Str?> BuscarSetorPorCodigoAsync(string strCod)
        {
            return await _context.Strs.AsNoTracking().FirstOrDefaultAsync(s => s.StrCod == strCod);
        }

        public async Task<Smk?> BuscarSmkPorCodigoAsync(string smkTipo, string smkCod)
        {
            return await _context.Smks.AsNoTracking().FirstOrDefaultAsync(s => s.SmkTipo == smkTipo && s.SmkCod == smkCod);
        }

        /// <summary>
        /// Price row of the item in the agreement's table (the material table for materials,
        /// type "M"), else in the base table; null when neither has it.
        /// </summary>
        public async Task<Pre?> BuscarPrecoCalculoAsync(string smkTipo, string smkCod, string tabServ, string tabMat, string tabBase)
        {
            var tabela = smkTipo == "M" ? tabMat : tabServ;

            Pre? preco = null;
            if (!string.IsNullOrEmpty(tabela))
            {
                preco = await _context.Pres
                    .AsNoTracking()
                    .FirstOrDefaultAsync(p => p.PreTabCod == tabela && p.PreSmkTipo == smkTipo && p.PreSmkCod == smkCod);
            }

            if (preco == null && !string.IsNullOrEmpty(tabBase))
            {
                preco = await _context.Pres
                    .AsNoTracking()
                    .FirstOrDefaultAsync(p => p.PreTabCod == tabBase && p.PreSmkTipo == smkTipo && p.PreSmkCod == smkCod);
            }

            return preco;
        }

        /// <summary>
        /// Rate of the currency for the agreement on the date (start and end inclusive, by day);
        /// the latest start wins when periods overlap.
        /// </summary>
        public async Task<decimal?> BuscarCotacaoAsync(string moeda, string cnvCod, DateTime data)
        {
            var dia = data.Date;
            return await _context.Cots
                .AsNoTracking()
                .Where(c => c.CotUmoSigla == moeda && c.CotCnvCod == cnvCod && c.CotDtInic <= dia && c.CotDtFinal >= dia)
                .OrderByDescending(c => c.CotDtInic)
                .Select(c => (decimal?)c.CotValor)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Whether the date falls within a holiday of the calendar (Cal) of the sector or of every
        /// sector ("999" or blank).
        /// </summary>
        public async Task<bool> ExisteFeriadoAsync(DateTime data, string setorReq)
        {
            return await _context.Cals.AnyAsync(c => c.CalDthr1 <= data && c.CalDthr2 >= data
                                                  && (c.CalStrCod == setorReq || c.CalStrCod == "999" || c.CalStrCod == null || c.CalStrCod == ""));
        }

        /// <summary>
        /// The agreement's restrictions that apply to the item, most specific first (doctor, then
        /// class, then service, sector, sector category and attendance). A plan, ward or sector
        /// on a restriction must equal the request's; a blank one applies to all. A requesting
        /// sector of "%" takes any sector's restrictions.
        /// </summary>
        public async Task<List<LabApoioRestricaoConvenio>> BuscarRestricoesConvenioAsync(string cnvCod, string smkTipo, string smkCod, string plano, long psvCod, string ctfCod, string setorSolic, long idade, string ltaCod, string atend, DateTime data)
        {
            var strCateg = string.Empty;
            if (!string.IsNullOrWhiteSpace(setorSolic) && setorSolic != "%")
            {
                strCateg = await _context.Strs
                    .AsNoTracking()
                    .Where(s => s.StrCod == setorSolic)
                    .Select(s => s.StrCateg)
                    .FirstOrDefaultAsync() ?? string.Empty;
            }

            var query = _context.Res
                .AsNoTracking()
                .Where(r => r.ResCnvCod == cnvCod)
                .Where(r => r.ResCtfTipo == smkTipo)
                .Where(r => r.ResPlnCod == null || r.ResPlnCod == plano)
                .Where(r => r.ResCtfCod == ctfCod || r.ResCtfCod == "9999" || r.ResSmkCod != null)
                .Where(r => r.ResSmkCod == smkCod || r.ResSmkCod == null)
                .Where(r => r.ResPsvCod == psvCod || r.ResPsvCod == 0)
                .Where(r => r.ResLtaCod == null || r.ResLtaCod == ltaCod)
                .Where(r => r.ResAtend == null || r.ResAtend == "%" || r.ResAtend == atend)
                .Where(r => r.ResIdMin <= idade && r.ResIdMax >= idade)
                .Where(r => r.ResDtValidIni == null || (r.ResDtValidIni <= data && r.ResDtValidFim >= data));

            if (setorSolic != "%")
            {
                query = query
                    .Where(r => r.ResStrSolic == setorSolic || r.ResStrSolic == null || r.ResStrSolic == "999")
                    .Where(r => r.ResStrCateg == strCateg || r.ResStrCateg == null);
            }

            var restricoes = await query
                .OrderByDescending(r => r.ResPsvCod)
                .ThenBy(r => r.ResCtfCod)
                .ThenByDescending(r => r.ResSmkCod)
                .ThenByDescending(r => r.ResStrSolic)
                .ThenByDescending(r => r.ResStrCateg)
                .ThenByDescending(r => r.ResAtend)
                .ToListAsync();

            return restricoes.Select(r => new LabApoioRestricaoConvenio
            {
                ResCobre = r.ResCobre,
                ResAutoPrev = r.ResAutoPrev,
                ResQtdeLimDia = (long?)r.ResQtdeLimDia,
                ResQtdeLimInt = (long?)r.ResQtdeLimInt,
                ResSmkCod = r.ResSmkCod,
                ResPlnCod = r.ResPlnCod,
                ResPsvCod = r.ResPsvCod,
                ResIntervalo = (long?)r.ResIntervalo,
                ResObs = r.ResObs,
                ResCtfCod = r.ResCtfCod,
                ResValorMin = r.ResValorMin,
                ResUmoSigla = r.ResUmoSigla,
                ResSenhaAutoPrev = r.ResSenhaAutoPrev,
                ResCobreBloq = r.ResCobreBloq,
                ResStrSolic = r.ResStrSolic,
                ResIndExigeAux = r.ResIndExigeAux,
                ResSmkTipoAlter = r.ResSmkTipoAlter,
                ResSmkCodAlter = r.ResSmkCodAlter,
                ResIdMin = r.ResIdMin,
                ResIdMax = r.ResIdMax,
                ResAtend = r.ResAtend,
                ResStrCateg = r.ResStrCateg,
                ResTempoAutoriz = r.ResTempoAutoriz,
                ResIntervaloQt = r.ResIntervaloQt,
                ResSeq = (long)r.ResSeq,
                ResDceId = r.ResDceId
            }).ToList();
        }

        /// <summary>
        /// Runs the condition (Dce) through the descriptor repository; a definition still in test
        /// (DceIndTeste "S") runs only for its test login and gives "" to everyone else.
        /// </summary>
        public async Task<string?> ObterDceAsync(int dceId, int pacReg, string smkTipo, string smkCod, DateTime? itemDthr, int hspNum, string login)
        {
            var dce = await _context.Dces.AsNoTracking().FirstOrDefaultAsync(d => d.DceId == dceId);
            if (dce == null)
                return "";
            if (dce.DceIndTeste == "S" && dce.DceUsrLoginTeste != login)
                return "";

            return await _descritorRepository.ObterDce(dceId, pacReg, smkTipo, smkCod, itemDthr, hspNum);
        }

        public async Task AdicionarRclAsync(Rcl rcl) => await _context.Rcls.AddAsync(rcl);

        /// <summary>
        /// The order's records that are released ("L"), printed ("I"), delivered ("E") or
        /// cancelled ("C"), with their item, service, patient and order data, when the order
        /// belongs to the sector; ordered by item.
        /// </summary>
        public async Task<List<DTOResultadoConsulta>> BuscarResultadoCompletoAsync(int osmSerie, int osmNum, string osmStr)
        {
            return await (from rcl in _context.Rcls
                          join osm in _context.Osms on new { Serie = rcl.RclOsmSerie, Num = rcl.RclOsm } equals new { Serie = (short?)osm.OsmSerie, Num = (int?)osm.OsmNum }
                          join smm in _context.Smms on new { Serie = rcl.RclOsmSerie, Num = rcl.RclOsm, Item = rcl.RclSmm } equals new { Serie = (short?)smm.SmmOsmSerie, Num = (int?)smm.SmmOsm, Item = (int?)smm.SmmNum }
                          join smk in _context.Smks on new { Cod = rcl.RclCod, Tipo = rcl.RclTpcod } equals new { Cod = smk.SmkCod, Tipo = smk.SmkTipo }
                          join pac in _context.Pacs on rcl.RclPac equals pac.PacReg
                          where osm.OsmSerie == osmSerie && osm.OsmNum == osmNum && osm.OsmStr == osmStr
                             && (rcl.RclStat == "L" || rcl.RclStat == "I" || rcl.RclStat == "E" || rcl.RclStat == "C")
                          orderby smm.SmmNum
                          select new DTOResultadoConsulta
                          {
                              RclOsm = rcl.RclOsm,
                              RclOsmSerie = rcl.RclOsmSerie,
                              RclStat = rcl.RclStat,
                              RclCod = rcl.RclCod,
                              RclPac = rcl.RclPac,
                              RclCdgSerie = rcl.RclCdgSerie,
                              RclCdgNum = rcl.RclCdgNum,
                              SmkNome = smk.SmkNome,
                              RclConclusao = rcl.RclConclusao,
                              RclDthrLib = rcl.RclDthrLib,
                              RclTxt = rcl.RclTxt,
                              PacNome = pac.PacNome,
                              OsmStr = osm.OsmStr,
                              OsmDtSolic = osm.OsmDtSolic,
                              OsmMcnv = osm.OsmMcnv,
                              OsmDthr = osm.OsmDthr,
                              OsmMreq = osm.OsmMreq,
                              RclAmoCod = rcl.RclAmoCod,
                              SmmCodAmostra = smm.SmmCodAmostra,
                              RclObsAmostra = rcl.RclObsAmostra,
                              SmkLd = smk.SmkLd,
                              SmmPreCcv = smm.SmmPreCcv,
                              SmmNum = smm.SmmNum
                          })
                          .AsNoTracking()
                          .ToListAsync();
        }

        /// <summary>
        /// Attributes of the descriptors of the exam's form (type "S"), not deleted, in form
        /// order.
        /// </summary>
        public async Task<List<DTOAtributoResultado>> BuscarAtributosAsync(string codSmk)
        {
            return await (from dic in _context.Dics
                          join dsc in _context.Dscs on dic.DicDsc equals dsc.DscCod
                          join atr in _context.Atrs on dsc.DscCod equals atr.AtrDsc
                          join smk in _context.Smks on new { Cod = dic.DicSmk, Tipo = dic.DicTpsmk } equals new { Cod = smk.SmkCod, Tipo = smk.SmkTipo }
                          where dic.DicSmk == codSmk && dic.DicTpsmk == "S"
                             && (atr.AtrDel == null || atr.AtrDel != "S")
                          orderby dic.DicN1, dic.DicN2, dic.DicN3, atr.AtrNum
                          select new DTOAtributoResultado
                          {
                              DscCod = dsc.DscCod,
                              DscRot = dsc.DscRot,
                              AtrNum = atr.AtrNum,
                              AtrRot = atr.AtrRot,
                              AtrTipo = atr.AtrTipo,
                              AtrForm = atr.AtrForm,
                              AtrUnid = atr.AtrUnid,
                              SmkCod = smk.SmkCod,
                              SmkTipo = smk.SmkTipo,
                              SmkLd = smk.SmkLd
                          })
                          .AsNoTracking()
                          .ToListAsync();
        }

        public async Task<string?> ObterConvenioPorStrAsync(string strCod)
        {
            return await _context.Strs
                .AsNoTracking()
                .Where(s => s.StrCod == strCod)
                .Select(s => s.StrCmlCnvCod)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The attribute's own method (AtrMetCod), or null.
        /// </summary>
        public async Task<int?> BuscarMetodoPadraoAsync(int dscCod, int atrNum)
        {
            return await _context.Atrs
                .AsNoTracking()
                .Where(a => a.AtrDsc == dscCod && a.AtrNum == atrNum)
                .Select(a => a.AtrMetCod)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Name and unit of the attribute's method; both null when it does not exist.
        /// </summary>
        public async Task<(string? AbrvMet, string? TPC)> BuscarMetodoAsync(int dscCod, int atrNum, int metCod)
        {
            var metodo = await _context.Mets
                .AsNoTracking()
                .Where(m => m.MetDscCod == dscCod && m.MetAtrNum == atrNum && m.MetCod == metCod)
                .Select(m => new { m.MetDescr, m.MetUnid })
                .FirstOrDefaultAsync();

            return metodo == null ? (null, null) : (metodo.MetDescr, metodo.MetUnid);
        }

        /// <summary>
        /// Last change of the exam's registration (Smk.SmkDthrAlter), or null.
        /// </summary>
        public async Task<DateTime?> BuscarUltimaAlteracaoAsync(string codExame)
        {
            return await _context.Smks
                .AsNoTracking()
                .Where(s => s.SmkCod == codExame)
                .MaxAsync(s => s.SmkDthrAlter);
        }

        public async Task<DateTime?> BuscarDataHoraOsAsync(short osmSerie, int osmNum)
        {
            return await _context.Osms
                .AsNoTracking()
                .Where(o => o.OsmSerie == osmSerie && o.OsmNum == osmNum)
                .Select(o => (DateTime?)o.OsmDthr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Samples of the service (Eps) in registration order; Seq is the position, 1-based, so
        /// the n-th occurrence of the service in an order takes the n-th sample.
        /// </summary>
        public async Task<List<LabApoioAmostraServico>> BuscarAmostrasServicoAsync(string smkTipo, string smkCod)
        {
            var amostras = await _context.Epss
                .AsNoTracking()
                .Where(e => e.EpsSmkTipo == smkTipo && e.EpsSmkCod == smkCod)
                .OrderBy(e => e.EpsId)
                .Select(e => new { e.EpsAmoCod, e.EpsEtiCod })
                .ToListAsync();

            return amostras
                .Select((e, i) => new LabApoioAmostraServico { AmoCod = e.EpsAmoCod, EtiCod = e.EpsEtiCod, Seq = i + 1 })
                .ToList();
        }

        /// <summary>
        /// The label exists and is the service's own (its default label or one of its samples').
        /// </summary>
        public async Task<bool> ExisteEtiquetaValidaAsync(string etiCod, string smkTipo, string smkCod)
        {
            if (!await _context.Etis.AnyAsync(e => e.EtiCod == etiCod))
                return false;

            return await _context.Smks.AnyAsync(s => s.SmkTipo == smkTipo && s.SmkCod == smkCod && s.SmkEtiCod == etiCod)
                || await _context.Epss.AnyAsync(e => e.EpsSmkTipo == smkTipo && e.EpsSmkCod == smkCod && e.EpsEtiCod == etiCod);
        }

        public async Task<LabApoioEtiqueta?> BuscarEtiquetaAsync(string etiCod)
        {
            return await _context.Etis
                .AsNoTracking()
                .Where(e => e.EtiCod == etiCod)
                .Select(e => new LabApoioEtiqueta
                {
                    CodAmostra = e.EtiCodAmostra,
                    Contador = e.EtiContador,
                    QtdDigitos = e.EtiQtdDgt,
                    Prefixo = e.EtiContadorPrefixo,
                    Sufixo = e.EtiContadorSufixo
                })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Sample code already given to a live item of the order with the same label (and the same
        /// sample and note, when given). With filtrarCodAmostraIni only codes made here count,
        /// that is items with no initial (imported) code.
        /// </summary>
        public async Task<string?> BuscarCodAmostraExistenteAsync(short osmSerie, int osmNum, string etiCod, string amoCod, string obsAmo, bool filtrarCodAmostraIni = true)
        {
            var query = _context.Smms
                .AsNoTracking()
                .Where(s => s.SmmOsmSerie == osmSerie && s.SmmOsm == osmNum && s.SmmEtiCodAmostra == etiCod
                         && s.SmmCodAmostra != null && s.SmmCodAmostra != ""
                         && (s.SmmExec == null || s.SmmExec != "C"));

            if (amoCod != null)
                query = query.Where(s => s.SmmAmoCod == amoCod);
            if (obsAmo != null)
                query = query.Where(s => s.SmmObsAmostra == obsAmo);
            if (filtrarCodAmostraIni)
                query = query.Where(s => s.SmmCodAmostraIni == null || s.SmmCodAmostraIni == "");

            return await query.OrderBy(s => s.SmmNum).Select(s => s.SmmCodAmostra).FirstOrDefaultAsync();
        }

        /// <summary>
        /// For an order that came by import (it has an external number): its series, and whether
        /// the import brought the labels too ("S" when OsmEtiquetaCipLsf is filled, else "N").
        /// Both null for an order that was not imported or does not exist.
        /// </summary>
        public async Task<(string? Serie, string? Indicador)> BuscarImportacaoEtiquetaOsAsync(short osmSerie, int osmNum)
        {
            var osm = await _context.Osms
                .AsNoTracking()
                .Where(o => o.OsmSerie == osmSerie && o.OsmNum == osmNum)
                .Select(o => new { o.OsmSerie, o.OsmNumExterno, o.OsmNumExternoAlfa, o.OsmEtiquetaCipLsf })
                .FirstOrDefaultAsync();

            if (osm == null || (osm.OsmNumExterno == null && string.IsNullOrWhiteSpace(osm.OsmNumExternoAlfa)))
                return (null, null);

            return (osm.OsmSerie.ToString(), string.IsNullOrWhiteSpace(osm.OsmEtiquetaCipLsf) ? "N" : "S");
        }

        /// <summary>
        /// The unit's client code with the lab partner (CfgCltCodMw20).
        /// </summary>
        public async Task<string?> BuscarCodigoClienteMw20Async()
        {
            var codigo = await _context.Cfgs.AsNoTracking().Select(c => c.CfgCltCodMw20).FirstOrDefaultAsync();
            return codigo?.ToString();
        }
    }
}
