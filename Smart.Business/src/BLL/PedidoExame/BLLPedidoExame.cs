/*
 * Reads and writes Pex rows and their Exs item rows through EF Core context factories, creating a
 * short-lived context in each public method and wrapping most writes in _auditoria.IniciaQuery and
 * RealizaAuditoria. GravarPedidoExame either updates a Pex found within one second of the given
 * time or creates a new one with an OdontoPex link and one Exs row per unit of quantity. It then
 * ties the new Pex to an Osm, either built by GeraOsPex or reused from the patient's existing one,
 * and sends one message per item through _msgCorreio before re-reading the result with
 * BuscarPedidoExame. GeraRclPedidoExame adds Smm lines to an existing Osm and asks
 * BLLRegistroClinico to generate records for them. CancelarPedidoExame marks rows with status
 * values instead of deleting them, except the linked Gih rows, which it removes.
 */
using Smart.Business.DTO.PedidoExame;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.Arquivos;
using Smart.Database.Models.ssw;
using System.Data;
using System.Xml.Linq;
using Smart.Database.Service;
using Smart.Business.DTO.Paciente;
using Smart.Business.DTO.OrdemDeServico;
using Smart.Database.Context;
using Smart.Database;
using Smart.Database.Interface;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.DTO.RCL;
using Smart.Business.UTIL;
using Smart.Business.Service;
using Smart.Business.DTO.JSON;
using Smart.Database.Models;
using Smart.Business.Extensao;
using Smart.Business.BLL.OrdemDeServico;
using Smart.Business.BLL.Convenio;
using Smart.Business.BLL.RegistroClinico;
using Smart.Business.BLL.BLLTabelaDePrecoSest;
using Smart.Business.DTO.Convenio;
using Smart.Business.DTO.ProvedorSaude;
using Usr = Smart.Database.Models.Usr;
using Smart.Database.Models.Class;
using Smart.Business.DTO.Cdg;
using Smart.Business.DTO.EprCdg;
using Smart.Business.DTO.Material;

namespace Smart.Business.BLL.PedidoExame
{
    public partial class BLLPedidoExame : BLL
    {
        /// <summary>
        /// Each factory yields a fresh context per call; the methods below dispose the contexts
        /// they create through using blocks.
        /// </summary>
        private readonly IDbContextFactory<SmartDbPedidoExameContext> _smartDbPedidoExameContext;
        private readonly IDbContextFactory<SmartDbSmkContext> _smartDbSmkContext;
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;
        private readonly IDbContextFactory<SmartDbArquivosContext> _smartDbArquivosContext;
        private readonly IDbContextFactory<SmartDbBusContext> _smartDbBusContext;

        /// <summary>
        /// Builds the shared helpers in the base class and adds the five context factories this
        /// class uses directly.
        /// </summary>
        public BLLPedidoExame(IDbContextFactory<SmartDbPedidoExameContext> smartDbPedidoExameContext, IDbContextFactory<SmartDbSmkContext> smartDbSmkContext, IDbContextFactory<SmartDbRclContext> smartDbRclContext,  IDbContextFactory<SmartDbArquivosContext> smartDbArquivosContext, IDbContextFactory<SmartDbBusContext> smartDbBusContext, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext)
        : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbPedidoExameContext = smartDbPedidoExameContext;
            _smartDbSmkContext = smartDbSmkContext;
            _smartDbRclContext = smartDbRclContext;
            _smartDbArquivosContext = smartDbArquivosContext;
            _smartDbBusContext = smartDbBusContext;

            // The claim and counter are copied into _auditoria and _msgCorreio only while still
            // null, so values already present on those objects are kept.
            if (_auditoria._claimsSmart == null)
            {
                _auditoria._claimsSmart = iRequestContext.ClaimSmart;
            }
            if (_msgCorreio._claimsSmart == null)
            {
                _msgCorreio._claimsSmart = iRequestContext.ClaimSmart;
            }
            if (_msgCorreio._contadorTabela == null)
            {
                _msgCorreio._contadorTabela = _contadorTabela;
            }
        }
        /// <summary>
        /// Adds Smm lines for the first DTO item's Exs rows to the patient's existing Osm and
        /// generates one registro per unit of quantity. When no Osm matches, or the DTO has no
        /// items, the input is returned unchanged.
        /// </summary>
        public async Task<DTOPedidoExame> GeraRclPedidoExame(DTOPedidoExame _itemPedido)
        {
            await using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {
                // The first Osm for this patient with the same hospital number is taken; with
                // several matches, the database's row order decides.
                var osm = await context.Osms.FirstOrDefaultAsync(x => x.OsmPac == _itemPedido.PexPac && (int?)x.OsmHspNum == (int?)_itemPedido.PexHsp);
                if (osm != null)
                {
                    var osNovaOS = new DTONovaOs();
                    osNovaOS.OsmSerie = osm.OsmSerie;
                    osNovaOS.OsmNum = osm.OsmNum;

                    var _registroClinicoSSW = _serviceProvider.GetRequiredService<BLLRegistroClinico>();
                    var _tabelaDePreco = _serviceProvider.GetRequiredService<BLLTabelaDePreco>();
                    // Both unit properties of the price table get the user's sector before
                    // ObterValorPadraoContrato prices each line in the loop.
                    _tabelaDePreco.strStrCodUnidade = claim.Setor;
                    _tabelaDePreco.strCodUnidade = claim.Setor;

                    // Only the first DTO item's ExsItemId selects Exs rows; the other DTO items
                    // are not read here.
                    var items = _itemPedido.exss?.FirstOrDefault();
                    if (items == null)
                    {
                        return _itemPedido;
                    }

                    var exss = await context.Exss.Where(x => x.ExsPexPac == _itemPedido.PexPac && x.ExsPexDthr == _itemPedido.PexDthr && x.ExsItemId == items.ExsItemId).ToListAsync();

                    int numeroSmm = (await context.Smms
                        .Where(x => x.SmmOsmSerie == osm.OsmSerie && x.SmmOsm == osm.OsmNum)
                        .Select(x => (int?)x.SmmNum)
                        .MaxAsync()) ?? 0;

                    // The Psv linked to the logged-in user; when the user has none, psv is null
                    // and SmmMed stays null.
                    var psv = (from u in context.Usrs
                               join p in context.Psvs on u.UsrPsv equals (int?)p.PsvCod
                               where u.UsrLogin == claim.Usuario
                               select p).FirstOrDefault();

                    foreach (var item in exss)
                    {
                        // The number is taken before the Exm check, so an item skipped below still
                        // uses a number and leaves a gap in SmmNum.
                        numeroSmm++;

                        // Exs rows whose exam code has no Exm row get no Smm line and no registro.
                        var exm = await context.Exms.FirstOrDefaultAsync(x => x.ExmCod == item.ExsExmCod);
                        if (exm == null)
                        {
                            continue;
                        }

                        // O código Smk do item é usado para gerar o RCL
                        var OsNovaSsmm = new DTONovaSmm()
                        {
                            SmmTpcod = exm.ExmSmkTipo,
                            SmmCod = exm.ExmSmkCod,
                            SmmNum = numeroSmm,
                            SmmQt = item.ExsQtde,
                            SmmExec = "A",
                            SmmSfat = "A",
                            SmmStr = claim.Setor,
                            SmmRep = claim.Usuario,
                            SmmMed = psv?.PsvCod,
                            SmmOsmSerie = osm.OsmSerie,
                            SmmOsm = osm.OsmNum,
                            SmmVlr = (float?)_tabelaDePreco.ObterValorPadraoContrato(_itemPedido.PexPac, exm.ExmSmkTipo, exm.ExmSmkCod).valor
                        };

                        // The line carries the Exm's Smk type and code and a value from
                        // ObterValorPadraoContrato for this patient, cast to float.
                        var smm = Mapper.Map<DTONovaSmm, Smm>(OsNovaSsmm);
                        await context.Smms.AddAsync(smm);
                        // Each Smm is written and audited on its own, before registro generation
                        // runs for it.
                        _auditoria.IniciaQuery();
                        await context.SaveChangesAsync();
                        _auditoria.RealizaAuditoria();

                        // Runs from 1 to ExsQtde inclusive, so a quantity of 3 makes three calls
                        // for the same Smm line and a quantity of 0 makes none.
                        for (int i = 1; i <= item.ExsQtde; i++)
                        {
                            _registroClinicoSSW.GerarRegistroClinicoSobreOrdemServico(osNovaOS, OsNovaSsmm, item.ExsOrpNum, _itemPedido.PexDthr, item.ExsItemId, _itemPedido.PexHsp);
                        }

                        // Looks for a PexRcl link for this exact item, identified by patient, Pex
                        // time and item id.
                        var pexRcl = await context.PexRcls.FirstOrDefaultAsync(x => x.PexRclPexDthr == item.ExsPexDthr && x.PexRclPexPac == item.ExsPexPac && x.PexExsItemId == item.ExsItemId);

                        // The flag is set on the first DTO item on every pass, so after the loop
                        // it reflects the last Exs row processed.
                        if (_itemPedido.exss?.Any() ?? false)
                        {
                            _itemPedido.exss.First().ExsRclVinculo = pexRcl != null;
                        }
                    }
                }

                // Returns the same DTO object; only ExsRclVinculo may have changed.
                return _itemPedido;
            }

        }
        /// <summary>
        /// Saves a Pex and its items. An existing Pex within one second is updated and its items
        /// merged. Otherwise a new Pex is created with items, an OdontoPex link, an optional Osm
        /// link and one notification per item. Both paths return a fresh read through
        /// BuscarPedidoExame.
        /// </summary>
        public async Task<DTOPedidoExame> GravarPedidoExame(DTOPedidoExame _pedido)
        {
            using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {
                // Matches a stored PexDthr within one second either side; a request at 10:00:00.4
                // finds a row stored at 10:00:00 or at 10:00:01.
                var pex = context.Pexs.FirstOrDefault(p => p.PexPac == _pedido.PexPac && p.PexDthr >= _pedido.PexDthr.AddSeconds(-1) && p.PexDthr <= _pedido.PexDthr.AddSeconds(1));

                if (pex != null)
                {
                    // On update PexObs is always overwritten, while urgency is only written when
                    // the request says "S", so a stored "S" is never cleared here.
                    pex.PexObs = _pedido.PexObs;
          

                    if (_pedido.PexIndUrg == "S")
                    {
                        pex.PexIndUrg = _pedido.PexIndUrg;

                    }

                    // The header change is saved before the items are merged.
                    _auditoria.IniciaQuery();
                    context.SaveChanges();
                    _auditoria.RealizaAuditoria();

                    // The counter starts at the highest item id already stored for the order, so
                    // new item ids continue after the existing ones.
                    int contadorItem = context.Exss.Where(p => p.ExsPexPac == _pedido.PexPac && p.ExsPexDthr == pex.PexDthr).Select(p => (int?)p.ExsItemId).Max() ?? 0;
                    // Incoming items are matched to stored rows by exam code, not by item id, so
                    // with several stored rows for one exam only the first one found is updated.
                    foreach (var item in _pedido.exss)
                    {
                        var exs = context.Exss.FirstOrDefault(p => p.ExsPexPac == _pedido.PexPac && p.ExsPexDthr == pex.PexDthr && p.ExsExmCod == item.ExsExmCod);

                        // An exam not yet on the Pex gets one row per unit, each with quantity 1;
                        // with a highest stored id of 4 and a quantity of 2, the new ids are 5 and
                        // 6.
                        if (exs == null)
                        {
                            for (int i = 0; i < item.ExsQtde; i++)
                            {
                                contadorItem++;

                                // Key, flag and quantity fields from the mapped DTO are
                                // overwritten right after, so the DTO's own item id and quantity
                                // are not kept.
                                var novoExs = Mapper.Map<DTOItemExame, Exs>(item);
                                novoExs.ExsPexPac = _pedido.PexPac;
                                novoExs.ExsPexDthr = pex.PexDthr;
                                novoExs.ExsIndLiberado = "N";
                                novoExs.ExsPedInt = item.ExsPedInt;
                                novoExs.ExsItemId = contadorItem;
                                novoExs.ExsQtde = 1;
                                novoExs.ExsObs = item.ExsObs;
                                novoExs.ExsIndUrg = item.ExsIndUrg;
                                novoExs.ExsHorExec = item.ExsHorExec;

                                await context.Exss.AddAsync(novoExs);
                            }
                        }
                        else
                        {
                            // An existing row takes the requested quantity as given instead of
                            // being split into units, and only this branch copies ExsOrpNum.
                            exs.ExsPedInt = item.ExsPedInt;
                            exs.ExsQtde = item.ExsQtde;
                            exs.ExsObs = item.ExsObs;
                            exs.ExsIndUrg = item.ExsIndUrg;
                            exs.ExsHorExec = item.ExsHorExec;
                            exs.ExsOrpNum = item.ExsOrpNum;

                            context.Update(exs);
                        }

                        // Saving after each item means a later item with the same exam code in the
                        // same request finds the row just added, because the lookup queries the
                        // database.
                        _auditoria.IniciaQuery();
                        context.SaveChanges();
                        _auditoria.RealizaAuditoria();
                    }

                    // Re-reads with the request's patient and time, so the one-second window
                    // applies again.
                    return BuscarPedidoExame(_pedido)[0];
                }

                // VerificaIdadeExame receives the message built so far and returns it extended, so
                // warnings for every exam gather into one text.
                string Msg = string.Empty;
                foreach (var item in _pedido.exss)
                {
                    var _exm = context.Exms.Where(x => x.ExmCod == item.ExsExmCod).AsNoTracking().FirstOrDefault();
                    if (_exm != null)
                    {
                        Msg = VerificaIdadeExame(_pedido.PexPac, _exm.ExmSmkCod, _exm.ExmSmkTipo, _pedido.PexHsp, Msg);
                    }
                }

                // Any warning aborts before a single row of the new Pex is written.
                if (!string.IsNullOrEmpty(Msg))
                    throw new SmartWarningException(Msg);


                // New header, stamped with the logged-in user's login; urgency is copied only when
                // it is "S".
                var _pex = new Pex
                {
                    PexDthr = _pedido.PexDthr,
                    PexPac = _pedido.PexPac,
                    PexMed = _pedido.PexMed,
                    PexDthrDigit = _pedido.PexDthrDigit,
                    PexDthrAgenda = _pedido.PexDthrAgenda,
                    PexUsrLogin = claim.Usuario,
                    PexObs = _pedido.PexObs,
                    PexPedMarc = _pedido.PexPedMarc,
                    PexHsp = _pedido.PexHsp
                };

                if (_pedido.PexIndUrg == "S")
                {
                    _pex.PexIndUrg = _pedido.PexIndUrg;
                }
                
              
                // The header is saved first so that the OdontoPex and Exs rows that follow refer
                // to an existing Pex.
                context.Pexs.Add(_pex);
                _auditoria.IniciaQuery();
                context.SaveChanges();
                _auditoria.RealizaAuditoria();

                // OdontoPexCod takes the next value of the "OPX" counter from _contadorTabela.
                var odontoPex = new OdontoPex
                {
                    OdontoPexCod = _contadorTabela.ObterContador("OPX", 0),
                    OdontoPexOdontoCod = _pedido.OdontoCod,
                    OdontoPexPac = _pedido.PexPac,
                    OdontoPexDthr = _pedido.PexDthr
                };

           

                context.OdontoPexes.Add(odontoPex);
                _auditoria.IniciaQuery();
                context.SaveChanges();
                _auditoria.RealizaAuditoria();

                // Ids start at 1 for a new Pex and run across all items; items with quantities 2
                // and 1 get ids 1, 2 and 3.
                int contador = 0;
                foreach (var item in _pedido.exss)
                {
                    for (int i = 0; i < item.ExsQtde; i++)
                    {
                        contador++;

                        // An item with exam code 0 and name "?" is given an exam code by
                        // BuscarExameAvulso; after the first unit the code is no longer 0, so
                        // later units reuse it.
                        if (item.ExsExmCod == 0 && item.ExmNome == "?")
                        {
                            item.ExsExmCod = BuscarExameAvulso(_pedido, item);
                        }

                        var _exs = new Exs
                        {
                            ExsPexPac = _pex.PexPac,
                            ExsPexDthr = _pex.PexDthr,
                            ExsExmCod = item.ExsExmCod,
                            ExsIndLiberado = "N",
                            ExsPedInt = item.ExsPedInt,
                            ExsItemId = contador,
                            ExsQtde = 1,
                            ExsObs = item.ExsObs,
                            ExsIndUrg = item.ExsIndUrg,
                            ExsHorExec = item.ExsHorExec
                        };

                   
                        // Every unit row is saved and audited separately.
                        await context.Exss.AddAsync(_exs);
                        _auditoria.IniciaQuery();
                        await context.SaveChangesAsync();
                        _auditoria.RealizaAuditoria();
                    }
                }

                // Reads the PEX_GERAOS setting of the CONSULT section, with "N" when absent.
                string parametroGeraOSPex = _ini.GetIni("CONSULT", "PEX_GERAOS", "N");

                // Zero serie and number mean no Osm is linked; both values later feed the
                // notification key and the OS line of the message. The later reassignments use the
                // same member names and types, so they fit this variable.
                var _osm = new
                {
                    osmSerie = (short?)0,
                    osmNum = (int?)0
                };

                // An Osm link is only made when at least one item has ExsPedInt "S"; otherwise the
                // Pex keeps no Osm and _osm stays zero.
                if (_pedido.exss != null && _pedido.exss.Any(item => item.ExsPedInt == "S"))
                {
                    if (parametroGeraOSPex == "S")
                    {
                        // GeraOsPex creates a new Osm holding only the items with ExsPedInt "S",
                        // and its serie and number are stored on the Pex.
                        var novaOS = await GeraOsPex(_pedido);

                        // The Pex is read again in this context so the update is tracked here.
                        var pedido = context.Pexs.FirstOrDefault(x => x.PexPac == _pex.PexPac && x.PexDthr == _pex.PexDthr);
                        if (pedido != null)
                        {
                            pedido.PexOsmSerie = novaOS.OsmSerie;
                            pedido.PexOsmNum = novaOS.OsmNum;

                            _osm = new
                            {
                                osmSerie = (short?)novaOS.OsmSerie,
                                osmNum = (int?)novaOS.OsmNum
                            };

                            context.Pexs.Update(pedido);
                            _auditoria.IniciaQuery();
                            context.SaveChanges();
                            _auditoria.RealizaAuditoria();

                        }
                    }
                    else 
                    {
                        // Without PEX_GERAOS, the patient's existing Osm for the same hospital
                        // number is linked instead and no lines are added to it; when there is
                        // none, _osm stays zero.
                        var osNovaOS = new DTONovaOs();
                        var _registroClinicoSSW = _serviceProvider.GetRequiredService<BLLRegistroClinico>();

                        var osm = await context.Osms.AsNoTracking().FirstOrDefaultAsync(x => x.OsmPac == _pex.PexPac && x.OsmHspNum == (int?)_pex.PexHsp);
                        if (osm != null)
                        {
                            osNovaOS.OsmSerie = osm.OsmSerie;
                            osNovaOS.OsmNum = osm.OsmNum;

                            var pedido = await context.Pexs.FirstOrDefaultAsync(x => x.PexPac == _pex.PexPac && x.PexDthr == _pex.PexDthr);
                            if (pedido != null)
                            {
                                pedido.PexOsmSerie = osm.OsmSerie;
                                pedido.PexOsmNum = osm.OsmNum;

                                _osm = new
                                {
                                    osmSerie = (short?)osm.OsmSerie,
                                    osmNum = (int?)osm.OsmNum
                                };

                                context.Pexs.Update(pedido);
                                _auditoria.IniciaQuery();
                                await context.SaveChangesAsync();
                                _auditoria.RealizaAuditoria();

                            }
                        }

                    }

                }
                // Buscar PSV solicitante
                var _medico = context.Psvs.FirstOrDefault(x => x.PsvCod == _pedido.PexMed);

                // Patient and unit convênio supply the name, registration, age and convênio lines
                // of the message.
                var _paciente = context.Pacs.FirstOrDefault(x => x.PacReg == _pedido.PexPac);

                var _convenio = _serviceProvider.GetRequiredService<BLLConvenio>().BuscarConvenioUnidade(_pedido.StrCod);

                string pront = "";
                // The record number, when not 0, is appended after the patient name as " (Pront:
                // n)".
                var prontuario = ObterNumeroProntuario(_pex.PexPac);

                if (prontuario == 0)
                {
                    pront = "";
                }
                else
                {
                    pront = $" (Pront: {prontuario})";
                }


                // Recipients are users tied to the request's unit through Stu, active or with no
                // status, and with UsrIndRecebMsgAuto "S"; LIKE '%' matches any non-null UsrGrp.
                List<string> logins = new List<string>();

                logins.AddRange(context.Usrs
                  .Join(
                      context.Stu, // tabela interna
                      usr => usr.UsrLogin,           // chave primária da tabela principal
                      stu => stu.StuUsrLogin, // chave estrangeira na tabela relacionada
                      (usr, stu) => new { usr, stu } // projeção dos dados combinados
                  )
                  .Where(x =>
                      EF.Functions.Like(x.usr.UsrGrp, "%") &&
                      x.stu.StuStrCod == _pedido.StrCod &&
                      (x.usr.UsrStatus == "A" || x.usr.UsrStatus == null) &&
                      x.usr.UsrIndRecebMsgAuto == "S"
                  ) 
                  .Select(x => x.usr.UsrLogin).ToList()); 

                // The message also goes to the single group "U".
                List<string> grupos = new List<string>();
                grupos.Add("U");


                // Key built from the Osm serie and number, each padded to 8 digits, then StrCod
                // and the request time; serie 1 and number 42 start it with "0000000100000042",
                // and with no Osm it starts with sixteen zeros.
                string chavecusto = (_osm.osmSerie?.ToString("D8") ?? "00000000") + (_osm.osmNum?.ToString("D8") ?? "00000000") + _pedido.StrCod + _pedido.PexDthr.ToString("dd/MM/yyyyHH:mm:ss.ffffff");

                // One message is sent per item, each naming a single exam and all sharing the same
                // key.
                foreach (var item in _pedido.exss)
                {
                    var exame = context.Exms.FirstOrDefault(x => x.ExmCod == item.ExsExmCod);

                    // A missing requesting Psv leaves the name empty, because concatenating null
                    // adds nothing.
                    string msg = _medico?.PsvApel + " solicitou em " +
                      _pedido.PexDthr.ToString("dd/MM/yy") +
                                    " às " + _pedido.PexDthr.ToString("HH:mm") +
                                    " o(s) seguinte(s) exame(s) para o paciente " +
                                    _paciente.PacNome + pront + ": (*)\r\n" + exame.ExmNome + ". \r\n\r\n" +
                                    "Paciente de Ambulatorio " + "\r\n" +
                                    "Convênio: " + _convenio.CnvNome + "\r\n" +
                                    "Registro: " + _pedido.PexPac + "\r\n" +
                                    "Idade: " + CalcularIdade(_paciente.PacNasc, _pedido.PexDthr) + " ano(s)\r\n";

                    // The OS line is only added when an Osm was linked, and the Osm date only when
                    // that Osm can be read.
                    if (_osm.osmSerie > 0)
                    {
                        msg += "OS: " + _osm.osmSerie + "." + _osm.osmNum + "\r\n";
                        var os = context.Osms.FirstOrDefault(x => x.OsmSerie == _osm.osmSerie && x.OsmNum == _osm.osmNum);
                        if (os != null)
                        {
                            msg += "Data da OS: " + os.OsmDthr.ToString("dd/MM/yy hh:mm") + "\r\n";
                        }
                    }


                    // Sent with subject "Pedido de Exame(s)", code "PE" and the key built above.
                    _msgCorreio.Enviar("Pedido de Exame(s)", msg, logins.ToArray(), grupos.ToArray(), "PE", chavecusto);
                }

                return BuscarPedidoExame(_pedido)[0];
            }
        }

        /// <summary>
        /// Finds the patient's record number for the unit chosen by settings. PNT_STRSOL "S" picks
        /// SETOR_SOLIC, otherwise SMART/UNIDADE; "999" means the patient-level PacPront. For
        /// example, with unit "010", PRONT_UNIF "N" and Str 010 pointing to "001", the Npp row for
        /// unit "001" is used.
        /// </summary>
        public int? ObterNumeroProntuario(int? pacReg)
        {
            using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {
                // The starting 0 is always replaced by one of the two lookups below.
                int? pront = 0;

                var pront_strsol = _ini.GetIni("ATENDE","PNT_STRSOL","N") == "S";

                string sUnidade  = pront_strsol == true ? _ini.GetIni("ATENDE", "SETOR_SOLIC", "999") : _ini.GetIni("SMART", "UNIDADE", "999");
                if (sUnidade != "999")
                {
                    // PRONT_UNIF "S" forces the patient-level number even when a unit is
                    // configured.
                    if (_ini.GetIni("ATENDE", "PRONT_UNIF", "N") == "S")
                    {
                        sUnidade = "999";
                    }
                    else
                    {
                        // An unknown unit falls back to the patient-level number; a unit with
                        // StrProntStrCod takes its numbering from that other unit, and an empty
                        // value keeps the unit itself.
                        var str = context.Strs.Where(x => x.StrCod == sUnidade).Select(x => new { x.StrCod, x.StrProntStrCod }).FirstOrDefault();
                        if (str == null)
                        {
                            sUnidade = "999";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(str.StrProntStrCod))
                            {
                                sUnidade = str.StrProntStrCod;
                            }
                        }
                    }
                }

                if (sUnidade == "999") {
                    // With no matching row, FirstOrDefault returns the default of the projected
                    // type.
                    pront = context.Pacs.Where(p => p.PacReg == pacReg).Select(p => p.PacPront).FirstOrDefault();
                }
                else {
                    // The explicit null check is needed because in SQL a null NppInativo would not
                    // pass the comparison with "I" on its own.
                    pront =  context.Npp.Where(npp => npp.NppPacReg == pacReg && npp.NppStrCod == sUnidade && (npp.NppInativo == null || npp.NppInativo != "I")).Select(npp => npp.NppPront).FirstOrDefault();
                }
            
                return pront;
            }
        }

        /// <summary>
        /// Counts whole years, minus one when the birthday has not yet come in the reference year;
        /// born on the 15th of June and measured on the 14th of June 24 years later gives 23.
        /// Returns 0 when either date is missing.
        /// </summary>
        public int CalcularIdade(DateTime? dataNascimento, DateTime? dataReferencia)
        {
            if (!dataNascimento.HasValue || !dataReferencia.HasValue)
                return 0;

            int idade = dataReferencia.Value.Year - dataNascimento.Value.Year;

            if (dataReferencia.Value.Month < dataNascimento.Value.Month ||
            (dataReferencia.Value.Month == dataNascimento.Value.Month &&
             dataReferencia.Value.Day < dataNascimento.Value.Day))
            {
                idade--;
            }

            return idade;
        }
        /// <summary>
        /// Cuts the first token off source and shortens source through ref; with "8,14:30" and ","
        /// it returns "8" and leaves "14:30", and the next call returns "14:30" and leaves an empty
        /// source.
        /// </summary>
        private string GetToken(ref string source, string separator)
        {
            // Find the index of the separator substring
            int separatorIndex = source.IndexOf(separator);

            // Extract the token before the separator
            if (separatorIndex == -1)
            {
                // No separator found, return the entire source
                string token = source;
                source = ""; // Set the source to an empty string since there are no more tokens
                return token;
            }
            else
            {
                // Extract the token before the separator
                string token = source.Substring(0, separatorIndex);

                // Update the source string to exclude the extracted token
                source = source.Substring(separatorIndex + separator.Length);

                return token;
            }
        }

        /// <summary>
        /// Resolves a placeholder exam to the lowest-coded Exm named "?" that is not of type "INA".
        /// When none exists, it creates one with a code one above the highest ExmCod, so a highest
        /// code of 950 gives 951.
        /// </summary>
        private decimal BuscarExameAvulso(DTOPedidoExame pedido, DTOItemExame item)
        {
            using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {
                // DefaultIfEmpty with the int? projection makes Min return null on no match, which
                // becomes 0 and leads to creating a new exam.
                var exms = context.Exms.Where(e => e.ExmNome == "?" && e.ExmTipo != "INA").Select(e => (int?)e.ExmCod).DefaultIfEmpty().Min() ?? 0;

                if (exms == 0)
                {
                    var maxExmCod = context.Exms.Max(e => e.ExmCod);

                    var exame = new Exm
                    {
                        ExmCod = maxExmCod + 1,
                        ExmNome = "?",
                        ExmRot = "EXTRA",
                        ExmTipo = "NEN",
                        ExmPedInterno = "N",
                        ExmOrdem = 0,
                        ExmStatus = "A"
                    };

                    context.Add(exame);

                    // Saved at once so the new code is stored before it is returned and used in
                    // the Exs row.
                    context.SaveChanges();
                    return exame.ExmCod;
                }


                return exms;
            }
        }

        /// <summary>
        /// Builds a new Osm from the request and hands it to BLLOs.Gravar, returning that result.
        /// The request time becomes OsmDthr and the unit's current clock supplies collection times.
        /// Only items with ExsPedInt "S" become lines, each unit one Smm, numbered from 1 across
        /// all items.
        /// </summary>
        public async Task<DTONovaOs> GeraOsPex(DTOPedidoExame pedido)
        {
            using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {
                var dataAtual = _fusoHorario.ObterHoraUnidade();

                var _registroClinicoSSW = _serviceProvider.GetRequiredService<BLLOs>();

                var _convenio = _serviceProvider.GetRequiredService<BLLConvenio>().BuscarConvenioUnidade(pedido.StrCod);

                var novaOs = new DTONovaOs();

                novaOs.OsmPac = pedido.PexPac;
                novaOs.OsmDthr = pedido.PexDthr;
                // PexMed is read through .Value, so the request must carry a requesting
                // professional.
                novaOs.OsmMreq = pedido.PexMed.Value;
                novaOs.OsmHspNum = (int?)pedido.PexHsp;
                novaOs.OsmStr = pedido.StrCod;
                novaOs.OsmCnv = _convenio.CnvCod;
                if (pedido.exss != null && pedido.exss.Any())
                {
                    int contador = 1;
                    var _itensSmms = new List<DTONovaSmm>();

                    foreach (var itemExame in pedido.exss.Where(e => e.ExsPedInt == "S"))
                    {
                        // The exam's Smk code as text, or empty when the Exm row or its code is
                        // missing.
                        var exms = context.Exms.FirstOrDefault(x => x.ExmCod == itemExame.ExsExmCod)?.ExmSmkCod?.ToString() ?? "";
                        string horarios = itemExame.ExsHorExec;


                        // A quantity of zero or less still makes one line.
                        var IteamQtde = (int)itemExame.ExsQtde.Value > 0 ? (int)itemExame.ExsQtde.Value : 1;

                        DateTime dateSmm;

                        for (int i = 0; i < IteamQtde; i++)
                        {
                            // Times are taken from ExsHorExec one per unit; with quantity 3 and
                            // "8,14:30", the units get 08:00 and 14:30 today, and the third gets
                            // an empty text that fails to parse, so it takes the current time.
                            var _horario = string.IsNullOrEmpty(horarios) ? "" : GetToken(ref horarios, ",");

                            _horario = _horario.Trim();

                            // A bare hour such as "8" becomes "8:00"; one or two hour digits
                            // parse.
                            if (!_horario.Contains(":"))
                            {
                                _horario = _horario + ":00";
                            }

                            // Accepts one or two hour digits; a text that does not form a valid
                            // time of day, such as "25:00", falls back to the current time.
                            if (TimeSpan.TryParseExact(_horario, new[] { @"hh\:mm", @"h\:mm" }, System.Globalization.CultureInfo.InvariantCulture, out TimeSpan timeValue))
                            {

                                // The time is placed on the unit's current day, even when it is
                                // already past.
                                dateSmm = dataAtual.Date.Add(timeValue);
                            }
                            else
                            {
                                dateSmm = dataAtual;
                            }

                            // The post-increment gives the first line number 1; every line is of
                            // type "S", quantity 1 and value 0.
                            var OsNovaSsmm = new DTONovaSmm()
                            {
                                SmmCod = exms,
                                SmmTpcod = "S",
                                SmmNum = contador++,
                                SmmQt = 1,
                                SmmExec = "A",
                                SmmSfat = "A",
                                SmmStr = pedido.StrCod,
                                SmmMed = pedido.PexMed,
                                SmmVlr = 0,
                                SmmRep = claim.Usuario,
                                SmmDthrColeta = dateSmm,
                                SmmIndUrg = itemExame.ExsIndUrg
                            };

                            _itensSmms.Add(OsNovaSsmm);
                        }
                    }
                    // When the request has no items, itens is never assigned here.
                    novaOs.itens = _itensSmms;
                }

                return await _registroClinicoSSW.Gravar(novaOs);
            }
        }



        /// <summary>
        /// Searches Pex rows with optional filters that combine by AND. Only DateTime.MinValue
        /// leaves the time unfiltered; any other value, including one in 1900, narrows to one
        /// second either side. datainicio and datafim are inclusive bounds. Each result gets the
        /// Psv name and its items from BuscarItemExames.
        /// </summary>
        public List<DTOPedidoExame> BuscarPedidoExame(DTOPedidoExame pedido)
        {
            using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {

                // Starting query that every optional filter below narrows.
                IQueryable<Pex> query = context.Pexs.Where(p => (int?)p.PexPac != null);
                if (pedido.PexPac > 0)
                {
                    query = query.Where(p => p.PexPac == pedido.PexPac);
                }
                if (pedido.PexDthr == DateTime.MinValue || pedido.PexDthr.Year == new DateTime(1900, 1, 1).Year)
                {
                    if (pedido.PexDthr != DateTime.MinValue)
                    {
                        query = query.Where(p => p.PexDthr >= pedido.PexDthr.AddSeconds(-1) && p.PexDthr <= pedido.PexDthr.AddSeconds(1));
                    }
                }
                else
                {
                    query = query.Where(p => p.PexDthr >= pedido.PexDthr.AddSeconds(-1) && p.PexDthr <= pedido.PexDthr.AddSeconds(1));
                }
                if (pedido.PexMed > 0)
                {
                    query = query.Where(p => p.PexMed == pedido.PexMed);

                }
                if (pedido.datainicio != null)
                {
                    query = query.Where(p => p.PexDthr >= pedido.datainicio);
                }
                if (pedido.datafim != null)
                {
                    query = query.Where(p => p.PexDthr <= pedido.datafim);
                }
                if (pedido.PexPedMarc != null)
                {
                    query = query.Where(p => p.PexPedMarc == pedido.PexPedMarc);
                }

                // Rows are read untracked because they are only mapped to DTOs.
                var pedidos = query.AsNoTracking().ToList();
                var result = new List<DTOPedidoExame>();

                foreach (var item in pedidos)
                {
                    var dtoPed = Mapper.Map<Pex, DTOPedidoExame>(item);

                    if (item.PexMed != null)
                    {
                        // Looks up the professional's name per Pex, one query each.
                        dtoPed.PexMedNome = context.Psvs
                             .Where(p => p.PsvCod == item.PexMed)
                             .Select(p => p.PsvNome)
                             .FirstOrDefault();
                    }

                    dtoPed.exss = BuscarItemExames(item);

                    result.Add(dtoPed);
                }

                return result;
            }
        }


        /// <summary>
        /// Lists catalogue exams with scope "A" or null, type other than "INA" and status "A" or
        /// null. The name filter lowercases both sides and matches ExmNome or ExmRot. A positive
        /// FdlId keeps only exams linked to that folder through FdiExms.
        /// </summary>
        public List<DTOExames> BuscarExames(DTOExames exame)
        {
            using (var contextPedidoExame = _smartDbPedidoExameContext.CreateDbContext())
            {
                var query = contextPedidoExame.Exms
                    .Where(e => (e.ExmEscopo == "A" || e.ExmEscopo == null) && e.ExmTipo != "INA" && (e.ExmStatus == "A" || e.ExmStatus == null));

               

                if(exame.ExmCod > 0)
                {
                    query = query.Where(e => e.ExmCod == exame.ExmCod);

                }

                if (!string.IsNullOrEmpty(exame.ExmNome))
                {
                    query = query.Where(e => e.ExmNome.ToLower().Contains(exame.ExmNome.ToLower()) || e.ExmRot.ToLower().Contains(exame.ExmNome.ToLower()));
                }

                if (!string.IsNullOrEmpty(exame.ExmSmkTipo))
                {
                    query = query.Where(e => e.ExmSmkTipo == exame.ExmSmkTipo);
                }

                if (!string.IsNullOrEmpty(exame.ExmSmkCod))
                {
                    query = query.Where(e => e.ExmSmkCod == exame.ExmSmkCod);
                }

                if (exame.FdlId > 0)
                {
                    query = query
                    .Join(contextPedidoExame.FdiExms, exm => exm.ExmCod, fdiExm => fdiExm.FdiExmCod, (exm, fdiExm) => new { exm, fdiExm })
                    .Where(x => x.fdiExm.FdiFdlId == exame.FdlId)
                    .Select(x => x.exm);
                }
                var exames = query.AsNoTracking().ToList(); 
                var result = new List<DTOExames>();

                foreach (var item in exames)
                {
                    result.Add(Mapper.Map<Exm, DTOExames>(item));
                }
                return result;
            }
        }

        /// <summary>
        /// Cancels a Pex found by exact time, not the one-second window, and throws
        /// SmartErrorException when none matches. Pex and Exs rows are flagged with "S", the linked
        /// Osm and its open lines with "C", and one open Rcl with "C". Linked Gih rows are deleted.
        /// A single SaveChanges at the end writes all of it together.
        /// </summary>
        public DTOPedidoExame CancelarPedidoExame(int pexPac, DateTime pexDthr, string motivoCancelamento)
        {
            using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {
                var dtoPex = new DTOPedidoExame();
                var pex = context.Pexs.Where(x => x.PexPac == pexPac && x.PexDthr == pexDthr).FirstOrDefault();
                if (pex == null)
                {
                    throw new SmartErrorException("O Pedido informado é inválido");
                }
                // One timestamp from the unit's clock is shared by every row changed here.
                var dataAtual = _fusoHorario.ObterHoraUnidade();
                //Logica Deleção
                pex.PexDelLogica = "S";
                pex.PexDelMotivo = motivoCancelamento;
                pex.PexDelUsrLogin = claim.Usuario;
                pex.PexDelDthr = dataAtual;
                context.Update(pex);

                //Cancela a OS
                if (pex.PexOsmSerie > 0 && pex.PexOsmNum > 0)
                {
                    // Both serie and number must be positive for this block to run.
                    var os = context.Osms.Where(x => x.OsmSerie == pex.PexOsmSerie && x.OsmNum == pex.PexOsmNum).FirstOrDefault();
                    os.OsmStatus = "C";
                    context.Update(os);
                    // Only lines of type "S" or "M" whose billing and execution states are both
                    // "A" or "P" are cancelled, with their value set to 0.
                    var itensOs = context.Smms.Where(x => x.SmmOsmSerie == pex.PexOsmSerie && x.SmmOsm == pex.PexOsmNum && (x.SmmTpcod == "S" || x.SmmTpcod == "M") && (x.SmmSfat == "A" || x.SmmSfat == "P") && (x.SmmExec == "A" || x.SmmExec == "P")).ToList();
                    foreach (var item in itensOs)
                    {
                        item.SmmExec = "C";
                        item.SmmSfat = "C";
                        item.SmmVlr = 0;
                        item.SmmMotivoCancela = motivoCancelamento;
                        item.SmmDthrAlter = dataAtual;
                        item.SmmRep = claim.Usuario;
                        context.Update(item);
                    }

                    //Cancela RCL
                    var rcl = context.Rcls.Where(x => x.RclOsmSerie == pex.PexOsmSerie && x.RclOsm == pex.PexOsmNum && (x.RclStat == "A" || x.RclStat == "P")).FirstOrDefault();
                    if (rcl != null)
                    {
                        rcl.RclStat = "C";
                        rcl.RclDelMotivo = motivoCancelamento;
                        rcl.RclDelUsrLogin = claim.Usuario;
                        rcl.RclDelDthr = dataAtual;
                        context.Update(rcl);
                    }


                }
                //Logica Deleção Itens
                foreach (var item in context.Exss.Where(x => x.ExsPexPac == pexPac && x.ExsPexDthr == pexDthr).ToList())
                {
                    item.ExsDelLogica = "S";
                    item.ExsDelMotivo = motivoCancelamento;
                    item.ExsDelUsrLogin = claim.Usuario;
                    item.ExsDelDthr = dataAtual;
                    context.Update(item);
                }

                // The lines cancelled above are not saved yet when the linked Gih rows are
                // queried, so the filter also matches the open lines being cancelled in this call.
                var gihSmms = context.Gihs
                        .Join(context.Smms,
                            gih => new { GihOsmSerie = gih.GihOsmSerie ?? 0, GihOsmNum = gih.GihOsmNum ?? 0, GihSmmNum = gih.GihSmmNum ?? 0 },
                            smm => new { GihOsmSerie = smm.SmmOsmSerie, GihOsmNum = smm.SmmOsm, GihSmmNum = smm.SmmNum },
                            (gih, smm) => new { gih, smm })
                        .Where(x => x.gih.GihOsmSerie == pex.PexOsmSerie && x.gih.GihOsmNum == pex.PexOsmNum && x.gih.GihSmmNum == x.smm.SmmNum && (x.smm.SmmSfat == "C" || (pex.PexOsmSerie > 0 && pex.PexOsmNum > 0 && (x.smm.SmmTpcod == "S" || x.smm.SmmTpcod == "M") && (x.smm.SmmSfat == "A" || x.smm.SmmSfat == "P") && (x.smm.SmmExec == "A" || x.smm.SmmExec == "P"))))
                        .Select(x => x.gih);
                // Also removes Gih rows whose lines were already "C" before this call.
                context.Gihs.RemoveRange(gihSmms);
                _auditoria.IniciaQuery();
                context.SaveChanges();
                _auditoria.RealizaAuditoria();
                // Returns a new DTO holding only the key of the cancelled Pex.
                dtoPex.PexPac = pexPac;
                dtoPex.PexDthr = pexDthr;
                return dtoPex;
            }
        }

        /// <summary>
        /// Builds the folder tree of type "EXM" that are not deleted and are either shared (no
        /// login) or owned by the current user. Rows are ordered by name, so each level keeps that
        /// order. Roots have a null or 0 parent. A node whose parent is not in the filtered set is
        /// left out of the tree along with its subtree.
        /// </summary>
        public List<DTOPasta> GetTreeData()
        {
            var UsrLogin = claim.Usuario;

            using (var contextPedidoExame = _smartDbPedidoExameContext.CreateDbContext())
            {
                var contextArquivos = _smartDbArquivosContext.CreateDbContext();
                var fdls = contextArquivos.Fdls
                    .Where(x => x.FdlTipo == "EXM" && x.FdlDelLogica == "N" && (x.FdlUsrLogin == null || x.FdlUsrLogin == UsrLogin))
                    .OrderBy(x => x.FdlNome)
                    .AsNoTracking()
                    .ToList();

                var result = new List<DTOPasta>();
                var lookup = new Dictionary<int, DTOPasta>();

                foreach (var item in fdls)
                {
                    // Keeps the first row for each FdlId if an id appears twice.
                    if (!lookup.ContainsKey(item.FdlId))
                    {
                        lookup[item.FdlId] = new DTOPasta
                        {
                            FdlId = item.FdlId,
                            FdlNome = item.FdlNome,
                            FdlIdPai = item.FdlPaiId
                        };
                    }
                }

                foreach (var node in lookup.Values)
                {
                    if (node.FdlIdPai == null || node.FdlIdPai == 0)
                    {
                        result.Add(node);
                    }
                    else if (lookup.ContainsKey(node.FdlIdPai.Value))
                    {
                        // The dictionary holds the same node objects as the result list, so adding
                        // a child here also shows up under the root returned.
                        lookup[node.FdlIdPai.Value].Children.Add(node);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the active Bus rows with one of seven fixed codes, projected to code, name and
        /// BusQtDia.
        /// </summary>
        public List<DTOBusResumo> BuscaIntervalo()
        {
            
            using (var contextBus = _smartDbBusContext.CreateDbContext())
            {
               
                List<DTOBusResumo> result = new();

                    var _data = contextBus.Buss
                        .Where(x => x.BusStatus == "A" && (     
                                    x.BusCod == "1/1" ||
                                    x.BusCod == "2/2" ||
                                    x.BusCod == "3/3" ||
                                    x.BusCod == "4/4" ||
                                    x.BusCod == "6/6" ||
                                    x.BusCod == "8/8" || 
                                   x.BusCod == "12/"))
                        .Select(x => new DTOBusResumo
                        {
                            BusCod = x.BusCod, 
                            BusNome = x.BusNome, 
                            BusQtDia = x.BusQtDia
                        })
                    .AsNoTracking()
                    .ToList();

                    result.AddRange(_data);

                return result;

            }
        }
 

        /// <summary>
        /// Updates stored items matched by patient, time, exam code and item id, including
        /// ExsOrpNum. Items with no match are skipped silently. All changes are saved once at the
        /// end, and the input DTO is returned as given.
        /// </summary>
        public async Task<DTOPedidoExame> VincularPexOrp(DTOPedidoExame pedido)
        {
            await using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {
                foreach (var item in pedido.exss)
                {
                    var _exs = await context.Exss.FirstOrDefaultAsync(x => x.ExsPexPac == pedido.PexPac && x.ExsPexDthr == pedido.PexDthr && x.ExsExmCod == item.ExsExmCod && x.ExsItemId == item.ExsItemId);

                    if (_exs != null)
                    {
                        _exs.ExsPedInt = item.ExsPedInt;
                        _exs.ExsQtde = item.ExsQtde;
                        _exs.ExsObs = item.ExsObs;
                        _exs.ExsIndUrg = item.ExsIndUrg;
                        _exs.ExsHorExec = item.ExsHorExec;
                        _exs.ExsOrpNum = item.ExsOrpNum;
                      
                        context.Exss.Update(_exs);

                    }
                }

                _auditoria.IniciaQuery();
                await context.SaveChangesAsync();
                _auditoria.RealizaAuditoria();
                return pedido;


            }
        }

        /// <summary>
        /// Physically deletes stored items, unlike CancelarPedidoExame. Entries with no positive
        /// patient are skipped. Each entry is matched by patient, time and exam code only, so when
        /// several rows share an exam, one row is removed per entry. Each removal is saved on its
        /// own, and the input list is returned.
        /// </summary>
        public List<DTOItemExame> RemoverItemPex(List<DTOItemExame> item)
        {
            using (var context = _smartDbPedidoExameContext.CreateDbContext())
            {
                foreach(var exs in  item)
                {
                    if (exs.ExsPexPac > 0)
                    {
                        var _exs = context.Exss.FirstOrDefault(x => x.ExsPexPac == exs.ExsPexPac && x.ExsPexDthr == exs.ExsPexDthr && x.ExsExmCod == exs.ExsExmCod);

                        if (_exs != null)
                        {
                            context.Exss.Remove(_exs);
                            _auditoria.IniciaQuery();
                            context.SaveChanges();
                            _auditoria.RealizaAuditoria();
                        }
                    }
                }
               
                return item;


            }
        }



        /// <summary>
        /// Finds an open Rcl (status "A" or "P") for the item's patient with the fixed flag values
        /// below. It must be linked through PexRcls to this exact item by Pex time and item id, and
        /// to the Rcl's Osm serie and number. A null patient returns null before any query.
        /// </summary>
        public async Task<DTORegistroClinico> BuscaRclPex(DTOItemExame itemPedido)
        {
            await using (var context = _smartDbRclContext.CreateDbContext())
            {
                if (itemPedido.ExsPexPac == null)
                {
                    return null;
                }

                var clinico = await context.Rcls
                    .FirstOrDefaultAsync(
                        x => x.RclSec == "I" &&
                             x.RclAlea == "N" &&
                             x.RclChaperr == "N" &&
                             x.RclAgravo == "N" &&
                             x.RclCid == "N" &&
                             x.RclPac == itemPedido.ExsPexPac &&
                             (x.RclStat == "A" || x.RclStat == "P") &&
                             context.PexRcls.Any(
                                 p => p.PexRclPac == itemPedido.ExsPexPac &&
                                      p.PexRclPexDthr == itemPedido.ExsPexDthr &&
                                      p.PexExsItemId == itemPedido.ExsItemId &&
                                      p.PexRclSerie == x.RclOsmSerie &&
                                      p.PexRclOsm == x.RclOsm
                             )
                    );

                // Maps the Rcl found, or the null result when none matches.
                return Mapper.Map<Rcl, DTORegistroClinico>(clinico);
            }
        }

    }
}
