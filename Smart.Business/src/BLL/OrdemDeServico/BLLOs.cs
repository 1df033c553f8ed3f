/*
 * Records service orders (Osm rows) with their items (Smm rows) and searches them, each public
 * method opening its own context from the injected factory and disposing it in a finally block.
 * Gravar checks the requesting sector against the attendance type and the agreement's required
 * fields, fills missing series, number and defaults, and inserts the order between the audit
 * calls. It then saves each item through GravarSmm and reloads the full result through Buscar.
 * GravarSmm refuses new items on an order already released for payment unless the user may
 * override that lock. Buscar joins orders to patients under optional filters and, when asked,
 * attaches each order's items through BuscarItensOs.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.BLL.ControleDeAcesso;
using Smart.Business.DTO.Dc4;
using Smart.Business.DTO.Farmacia.Ped;
using Smart.Business.DTO.OrdemDeServico;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Extensao;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;

namespace Smart.Business.BLL.OrdemDeServico
{
    public class BLLOs : BLL
    {
        /// <summary>
        /// Factory rather than a single context: Gravar, GravarSmm and Buscar each create their
        /// own, so item inserts are separate SaveChangesAsync calls that the order's own save does
        /// not cover.
        /// </summary>
        private readonly IDbContextFactory<SmartDbOsContext> _smartDbOsContext;
        public BLLOs(IDbContextFactory<SmartDbOsContext> smartDbOsContextFactory, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, Microsoft.Extensions.Caching.Memory.IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbOsContext = smartDbOsContextFactory;

        }

        /// <summary>
        /// Busca os itens de uma ordem de serviço
        /// </summary>
        private async Task<List<DTONovaSmm>> BuscarItensOs(short? osmSerie, int? osmNum)
        {
            await using (var contexto = _smartDbOsContext.CreateDbContext())
            {
                // Smm and Smk are matched on code in the join and on type in the Where, so both
                // must agree; osmSerie is widened to int? to compare with the series column.
                var lista = await contexto
                                .Smms
                                .AsNoTracking()
                                .Join(
                                    contexto
                                    .Smks
                                    .AsNoTracking(),
                                    smm => smm.SmmCod,
                                    smk => smk.SmkCod,
                                    (smm, smk) => new { smm, smk }
                                )
                                .Where(x => x.smm.SmmTpcod == x.smk.SmkTipo && x.smm.SmmOsmSerie == (int?)osmSerie && x.smm.SmmOsm == osmNum)
                                .Select(x => new { x.smm, x.smk })
                                .ToListAsync();

                // Mapper fills only the Smm fields, so SmkRot is copied from the joined Smk row by
                // hand; no matching rows give an empty list.
                var itens = new List<DTONovaSmm>();
                foreach (var item in lista)
                {
                    var novaSmm = Mapper.Map<Smm, DTONovaSmm>(item.smm);
                    novaSmm.SmkRot = item.smk.SmkRot;
                    itens.Add(novaSmm);
                }

                return itens;
            }
        }

        /// <summary>
        /// Grava um item da Ordem de Serviço
        /// </summary>
        public async Task<DTONovaSmm> GravarSmm(DTONovaSmm NovaSmm)
        {
            // Not wrapped in using, so the finally block is what disposes this context, on success
            // and on any thrown exception.
            var _contexto = _smartDbOsContext.CreateDbContext();
            try
            {
                BLLControleDeAcesso bllControleDeAcesso = _serviceProvider.GetRequiredService<BLLControleDeAcesso>();
                // Only the payment-release flag, agreement and hospitalization number of the
                // target order are read; no matching order stops the insert with an error.
                var smmBd = await _contexto.Osms
                                             .Where(x => x.OsmSerie == NovaSmm.SmmOsmSerie && x.OsmNum == NovaSmm.SmmOsm)
                                             .Select(x => new
                                             {
                                                 OsmCnv = x.OsmCnv,
                                                 OsmLibPag = x.OsmLibPag,
                                                 OsmHspNum = x.OsmHspNum,
                                             }).FirstOrDefaultAsync();
                if (smmBd == null)
                {
                    throw new SmartErrorException("Ocorreu uma falha ao buscar dados da OS.");
                }
                // The lock applies only to orders released for payment ("S") with no
                // hospitalization number; orders tied to a hospitalization skip this whole block.
                if (smmBd.OsmLibPag == "S" && !smmBd.OsmHspNum.HasValue)
                {
                    var acs = await _contexto.Acs.Where(a => a.AcsFncCod == "AT_A_OSL").FirstOrDefaultAsync();
                    // Overriding needs both the AT_A_OSL permission for the current user and an
                    // Acs row for that function; missing either one leads to a warning.
                    if (!bllControleDeAcesso.BuscaPermissao(claim.Usuario, "AT_A_OSL") || acs is null)
                    {
                        // Agreement code "C" gets the released-for-payment message; any other
                        // agreement is checked against billing protocols to pick a more specific
                        // message.
                        if(smmBd.OsmCnv == "C")
                        {
                            throw new SmartWarningException("Esta OS já foi liberada para pagamento.");
                        } else
                        {
                            // Looks for a protocol item (Ipc) for this order that has not been
                            // returned (IpcUsrLoginDev null), joining on number and checking that
                            // the series match.
                            var fpc = await _contexto.Fpcs
                                .Join(_contexto.Ipcs,
                                      fpc => fpc.FpcNum,
                                      ipc => ipc.IpcFpcNum,
                                      (fpc, ipc) => new { fpc, ipc })
                                .Where(x => x.ipc.IpcOsmSerie == NovaSmm.SmmOsmSerie
                                        && x.ipc.IpcOsmNum == NovaSmm.SmmOsm
                                        && x.ipc.IpcUsrLoginDev == null
                                        && x.fpc.FpcFpcSerie == (int?)x.ipc.IpcFpcSerie)
                                .Select(x => new { x.fpc.FpcSerie, x.fpc.FpcNum })
                                .FirstOrDefaultAsync();

                            // A found protocol is shown as series.number, e.g. FpcSerie 124 and
                            // FpcNum 37 give "(Protocolo: 124.37)".
                            if (fpc != null)
                            {
                                throw new SmartWarningException($"Esta OS já foi enviada para o faturamento (Protocolo: {fpc.FpcSerie}.{fpc.FpcNum}).");
                            }
                            else
                            {
                                throw new SmartWarningException("Esta OS já foi enviada para o faturamento.");
                            }
                        }
                        
                    }
                }

                
                var smm = Mapper.Map<DTONovaSmm, Smm>(NovaSmm);

                // IniciaQuery must precede the add and save, and RealizaAuditoria follow them, so
                // the insert is recorded by the audit.
                _auditoria.IniciaQuery();
                await _contexto.AddAsync(smm);
                await _contexto.SaveChangesAsync();
                _auditoria.RealizaAuditoria();
                // The saved entity is mapped back, so the caller gets the values as they stand
                // after SaveChangesAsync.
                return Mapper.Map<Smm, DTONovaSmm>(smm);
            }
            finally
            {
                if (_contexto is not null)
                {
                    await _contexto.DisposeAsync();
                }
            }

        }


        /// <summary>
        /// Busca para Pesquisa Ordem de Serviço
        /// </summary>
        public async Task<List<DTONovaOs>> Buscar(DTONovaOs osm)
        {
            var _contexto = _smartDbOsContext.CreateDbContext();
            try
            {
                // Any single filter is enough: number, series, a nonzero patient, or either date
                // bound; patient 0 counts as no patient filter.
                if (osm.OsmNum is null && (osm.OsmSerie is null && osm.OsmPac == 0) && osm.inicioFiltro is null && osm.fimFiltro is null) { throw new SmartWarningException("Necessário informar algum filtro para a busca."); }


                // Inner join, so orders whose patient has no Pacs row never appear in the result.
                var query = _contexto.Osms.AsNoTracking()
                                          .Join(
                                                _contexto.Pacs,
                                                osms => osms.OsmPac,
                                                pacs => pacs.PacReg,
                                                (osms, pacs) => new { osms, pacs }
                                            );
                if (osm.OsmSerie is not null) { query = query.Where(o => o.osms.OsmSerie == osm.OsmSerie); }
                if (osm.OsmNum is not null) { query = query.Where(o => o.osms.OsmNum == osm.OsmNum); }
                if (osm.OsmPac != 0) { query = query.Where(o => o.osms.OsmPac == osm.OsmPac); }
                // The start bound is cut to midnight, so every order from the start day is
                // included whatever time the filter carried.
                if (osm.inicioFiltro is not null) { query = query.Where(o => o.osms.OsmDthr >= osm.inicioFiltro.Value.Date); }
                // The end bound becomes 23:59:59 of its day; a fimFiltro at 14:00 still returns
                // orders made at 22:00 that day.
                if (osm.fimFiltro is not null) { query = query.Where(o => o.osms.OsmDthr <= osm.fimFiltro.Value.Date.AddDays(1).AddSeconds(-1)); }

                var response = await query.Select(r => new DTONovaOs
                {
                    OsmSerie = r.osms.OsmSerie,
                    OsmNum = r.osms.OsmNum,
                    OsmPac = r.osms.OsmPac,
                    NomePaciente = r.pacs.PacNome,
                    OsmDthr = r.osms.OsmDthr,
                    OsmStr = r.osms.OsmStr
                })
                    .ToListAsync();

                // Second projection, in memory, so the request's mostrarItens can be carried onto
                // each result row.
                var responseLista = response.Select(item => new DTONovaOs
                {
                    OsmSerie = item.OsmSerie,
                    OsmNum = item.OsmNum,
                    OsmPac = item.OsmPac,
                    NomePaciente = item.NomePaciente,
                    OsmDthr = item.OsmDthr,
                    OsmStr = item.OsmStr,
                    mostrarItens = osm.mostrarItens
                }).ToList();

                // Items are loaded one order at a time, each through its own BuscarItensOs
                // context.
                if (osm.mostrarItens == true)
                {
                    foreach (var i in responseLista)
                    {
                        i.itens = await BuscarItensOs(i.OsmSerie, i.OsmNum);
                    }
                }

                return responseLista;
            }
            finally
            {
                if (_contexto is not null)
                {
                    await _contexto.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Grava uma ordem de serviço
        /// </summary>
        public async Task<DTONovaOs> Gravar(DTONovaOs NovaOsm)
        {
            var _contexto = _smartDbOsContext.CreateDbContext();
            try
            {
                //busca o tipo de atendimento na STR
                var str = await _contexto.Strs.Where(s => s.StrCod == NovaOsm.OsmStr).FirstOrDefaultAsync();

                var tipoAtendimento = str?.StrTipoAtende;

                //valida para diferentes atendimentos

                if(tipoAtendimento?.ToUpper() is "E" or "I" or "R" && NovaOsm.OsmHspNum is null)
                {
                    var pac = await _contexto.Pacs.Where(p => p.PacReg == NovaOsm.OsmPac).FirstOrDefaultAsync();
                    // Validated only when the patient exists and the order's agreement differs
                    // from PacCnv2; HspNum 0 makes the treatment default to "A", so an "I" sector
                    // here fails with the ambulatory message.
                    if (pac != null && pac.PacCnv2 != NovaOsm.OsmCnv)
                    {
                        var mensagem = ValidaSetorSolicitante(tipoAtendimento, pac.PacReg, NovaOsm.OsmHspNum ?? 0);
                        if (!string.IsNullOrEmpty(mensagem))
                        {
                            throw new SmartErrorException(mensagem);
                        }
                    }
                }
                else
                {
                    // Setting 0 here means OsmHspNum is no longer null, so the required-field
                    // check below runs for every order that took this branch.
                    if(NovaOsm.OsmHspNum is null)
                    {
                        NovaOsm.OsmHspNum = 0;
                    }

                    var mensagemErro = ValidaSetorSolicitante(tipoAtendimento, NovaOsm.OsmPac, NovaOsm.OsmHspNum.Value);
                    if(!string.IsNullOrEmpty(mensagemErro))
                    {
                        throw new SmartErrorException(mensagemErro);
                    }
                }


                if (NovaOsm.OsmHspNum is not null)
                {
                    var msg = ValidaCamposObrigatorios(NovaOsm);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new SmartErrorException(msg);
                    }


                }


                if (NovaOsm.OsmSerie is null || NovaOsm.OsmSerie == 0)
                {
                    // Series defaults to the unit's current year minus 1900, e.g. 2030 gives 130.
                    NovaOsm.OsmSerie = (short)(_fusoHorario.ObterHoraUnidade().Year - 1900);
                }

                if (NovaOsm.OsmNum is null || NovaOsm.OsmNum == 0)
                {
                    // Number is taken from the "OSM" table counter for the chosen series.
                    NovaOsm.OsmNum = _contadorTabela.ObterContador("OSM", (short)NovaOsm.OsmSerie);
                }

                var osm = Mapper.Map<DTONovaOs, Osm>(NovaOsm);

                // DateTime.MinValue means no result date came through the mapping, so the unit's
                // current time is used.
                if (osm.OsmDtResult == DateTime.MinValue)
                {
                    osm.OsmDtResult = _fusoHorario.ObterHoraUnidade();
                }

                // Unset urgency defaults to "N" and unset origin to "O".
                if (osm.OsmIndUrg == null)
                {
                    osm.OsmIndUrg = "N";
                }

                if(osm.OsmProc == null)
                {
                    osm.OsmProc = "O";
                }

                if(NovaOsm.OsmHspNum is not null)
                {
                    // Only a positive hospitalization number is cast to short and set explicitly;
                    // 0 is left as the mapper produced it.
                    if (NovaOsm.OsmHspNum > 0) { osm.OsmHspNum = (short)NovaOsm.OsmHspNum; }

                }
                

                // Same audit bracket as GravarSmm, around the order insert.
                _auditoria.IniciaQuery();
                await _contexto.AddAsync(osm);
                await _contexto.SaveChangesAsync();
                _auditoria.RealizaAuditoria();

                List<DTONovaSmm> itens = new List<DTONovaSmm>();

                // Items are saved after the order is stored because GravarSmm reads the order by
                // series and number and errors if it is absent; each item is first pointed at the
                // new order.
                if (NovaOsm.itens != null)
                {
                    foreach (var item in NovaOsm.itens)
                    {
                        item.SmmOsm = osm.OsmNum;
                        item.SmmOsmSerie = osm.OsmSerie;
                        itens.Add(await GravarSmm(item));
                    }

                }



                // The reply comes from Buscar with items on, not from the itens list, so it
                // carries the patient name and the stored items; [0] is the first row Buscar
                // returns for these filters.
                var osmFinal = Mapper.Map<Osm, DTONovaOs>(osm);
                osmFinal.mostrarItens = true;
                var filtroBusca = await Buscar(osmFinal);

                return filtroBusca[0];

            }
            finally
            {
                if (_contexto is not null)
                {
                    await _contexto.DisposeAsync();
                }

            }
        }

        /// <summary>
        /// Reads the agreement's CnvCamposObrig letters, case-insensitive, and checks M (doctor), C
        /// (CID), G (guide), P (main TISS guide) in that order, returning the first message; "MG"
        /// with OsmMreq 0 reports only the doctor. No agreement or no letters gives "".
        /// </summary>
        private string ValidaCamposObrigatorios(DTONovaOs NovaOsm)
        {
            //busca os campos obrigatórios no convênio

            using (var contexto = _smartDbOsContext.CreateDbContext())
            {
                var cnv = contexto.Cnvs.Where(c => c.CnvCod == NovaOsm.OsmCnv).FirstOrDefault();
                if(cnv == null)
                {
                    return "";
                }

                if(string.IsNullOrEmpty(cnv.CnvCamposObrig))
                {
                    return "";
                }

                if (cnv.CnvCamposObrig.ToUpper().Contains("M"))
                {
                    if (NovaOsm.OsmMreq == 0)
                    {
                        return "Você precisa especificar o médico solicitante.";
                    }

                }

                if (cnv.CnvCamposObrig.ToUpper().Contains("C"))
                {
                    if (NovaOsm.OsmCidCod is null || NovaOsm.OsmCidCod == "")
                    {
                        return "Você precisa especificar o CID.";
                    }

                }

                if (cnv.CnvCamposObrig.ToUpper().Contains("G"))
                {
                    if (NovaOsm.OsmCtleCnv is null || NovaOsm.OsmCtleCnv == "")
                    {
                        return "Você precisa especificar a guia do convênio.";
                    }

                }

                if (cnv.CnvCamposObrig.ToUpper().Contains("P"))
                {
                    if (NovaOsm.OsmTissGuiaPrincipal is null || NovaOsm.OsmTissGuiaPrincipal == "")
                    {
                        return "Você precisa especificar o número da guia principal.";
                    }

                }
            }

            return "";
        }

        /// <summary>
        /// Sector type "N" always rejects and "T" always accepts; any other type is compared with
        /// the patient's treatment code from the hospitalization record.
        /// </summary>
        private string ValidaSetorSolicitante(string TpAtendimento, int PacReg, int HspNum)
        {
            using (var contexto = _smartDbOsContext.CreateDbContext())
            {
                string mensagem = "";

                switch (TpAtendimento)
                {
                    case "N":
                        mensagem = "Este setor não é um setor de atendimento.";
                        break;

                    case "T":
                        mensagem = "";
                        break;

                    default:

                        string exTratamento;
                        string strTratamento = "";
                        // With no hospitalization number, or no row or a blank HspTratInt, the
                        // treatment is taken as ambulatory ("A").
                        if (HspNum > 0)
                        {
                            strTratamento = contexto.Hsps.Where(h => h.HspPac == PacReg && h.HspNum == HspNum).FirstOrDefault()?.HspTratInt;
                        }
                        if (string.IsNullOrEmpty(strTratamento)) { strTratamento = "A"; }

                        switch (strTratamento)
                        {
                            case "A":
                                exTratamento = "Atendimento Ambulatorial";
                                break;

                            // Treatment "T" is rewritten to "E", so sectors of type E accept it
                            // and type H rejects it.
                            case "T":
                                strTratamento = "E";
                                exTratamento = "Tratamento Ambulatorial";
                                break;

                            case "I":
                                exTratamento = "Internamento";
                                break;

                            default:
                                exTratamento = "";
                                break;
                        }

                        switch (TpAtendimento)
                        {
                            case "O":
                                mensagem = "Este setor não aceita lançamento de " + exTratamento + ".";
                                break;

                            case "A":
                            case "E":
                            case "I":
                                if (strTratamento != TpAtendimento)
                                {
                                    mensagem = "Este setor não aceita " + exTratamento + ".";
                                }
                                break;

                            case "M":
                                if (strTratamento == "I")
                                {
                                    mensagem = "Este setor não aceita atendimento de internamento.";
                                }
                                break;

                            case "H":
                                if (strTratamento == "E")
                                {
                                    mensagem = "Este setor não aceita tratamento ambulatorial.";
                                }
                                break;

                            case "R":
                                if (strTratamento == "A")
                                {
                                    mensagem = "Este setor não aceita atendimento ambulatorial.";
                                }
                                break;
                        }

                        break;
                }

                // Both paths give a non-null string, "" meaning accepted, which callers test with
                // IsNullOrEmpty.
                if (!string.IsNullOrEmpty(mensagem))
                {
                    return mensagem;
                }

                return "";
            }


        }

    }
}
