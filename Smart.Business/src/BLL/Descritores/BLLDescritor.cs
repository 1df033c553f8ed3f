/*
 * Resolves the RTF header and footer texts for printing a clinical or order record, and evaluates
 * dictionary-driven field values for those documents. BuscarCabecalhoRodape is the entry point.
 * PEX and REC records read header rows directly by sector and type. Every other type runs through
 * BuscaCabecalho, which derives a header type, name and executing sector from the clinical record
 * and its order, service and item rows, then reads the text from retained copies or from Cabs.
 * ObterDce runs a SQL text stored in Dces through Dapper and returns plain text or an RTF picture.
 * Each method opens its own contexts from injected factories and disposes them before returning,
 * so no database state is kept between calls.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.DTO.Impressao;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.ORMModels;
using Smart.Database.Service;
using System.Data;
using System.Drawing;
using System.Linq;

namespace Smart.Business.BLL.Descritores
{
    /// <summary>
    /// Business component for header, footer and descriptor lookups. The three context factories
    /// are held here, while the remaining services, including the RTF helper and the Dapper
    /// database wrapper used by ObterDce, go to the BLL base constructor.
    /// </summary>
    public class BLLDescritor : BLL
    {
        /// <summary>
        /// Factory for the descriptor context. Every lookup in this class creates a fresh context
        /// from it inside a using block, so a context never outlives a single method call.
        /// </summary>
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;
        /// <summary>
        /// Factory for the exam-order context, used only by ObterDce to read Pexs rows for PEX
        /// descriptors.
        /// </summary>
        private readonly IDbContextFactory<SmartDbPedidoExameContext> _pedidoExameContextFactory;
        /// <summary>
        /// Factory for the context holding Apms rows, used only by ObterDce for the APM and PSC
        /// descriptor functions.
        /// </summary>
        private readonly IDbContextFactory<SmartDbPscContext> _pscContextFactory;

        /// <summary>
        /// Keeps the three context factories locally and forwards the other dependencies to BLL in
        /// the order its constructor expects.
        /// </summary>
        public BLLDescritor(IDbContextFactory<SmartDbDescritorContext> descritorContextFactory, IDbContextFactory<SmartDbPedidoExameContext> pedidoExameContextFactory, IDbContextFactory<SmartDbPscContext> pscContextFactory, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, Microsoft.Extensions.Caching.Memory.IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext)
            : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _descritorContextFactory = descritorContextFactory;
            _pedidoExameContextFactory = pedidoExameContextFactory;
            _pscContextFactory = pscContextFactory;
        }



        /// <summary>
        /// Chooses the lookup by record type and then fills in any empty header or footer. PEX and
        /// REC read the banded rows of their own sector directly. Any other value, including null,
        /// goes through BuscaCabecalho, which can throw when the record or a usable header row is
        /// missing.
        /// </summary>
        public DTOImpressao BuscarCabecalhoRodape(DTOImpressao dtoImpressao)
        {
            if (dtoImpressao.TipoRegistro == "PEX")
            {
                dtoImpressao = this.GetCabRodapePexRec(dtoImpressao);
            }
            else if (dtoImpressao.TipoRegistro == "REC")
            {
                dtoImpressao = this.GetCabRodapePexRec(dtoImpressao);
            }
            else
            {
                dtoImpressao = this.BuscaCabecalho(dtoImpressao);
            }

            // IsNullOrEmpty here is the collection extension applied to the string, so a null or
            // zero-length header is replaced by the rtfVazio value of the base RTF helper.
            if (dtoImpressao.regCab.IsNullOrEmpty())
            {
                dtoImpressao.regCab = _rtf.rtfVazio; 
            }

            // The footer gets the same substitution independently, so a record can end with a real
            // header and the substitute footer, or the other way round.
            if (dtoImpressao.regRod.IsNullOrEmpty())
            {
                dtoImpressao.regRod = _rtf.rtfVazio; 
            }

            return dtoImpressao;
        }

        /// <summary>
        /// Reads the text of one band for a header type and name; BuscaCabecalho passes C for the
        /// header and R for the footer. The sector test keeps rows whose CabStrCod occurs inside
        /// SetorExec. For example, with SetorExec "120", rows coded "12", "20" or "120" all
        /// qualify, and the first one returned wins. A missing row yields string.Empty rather than
        /// null.
        /// </summary>
        private string BuscarCab(string OsmAtend, string CabNome, string SetorExec, string Tipo, DateTime? DthrAlterCab)
        {
            using (SmartDbDescritorContext SmartDbDescritorContext = _descritorContextFactory.CreateDbContext())
            {
                var result = SmartDbDescritorContext.Cabs
               .Where(Cab => Cab.CabTipo == OsmAtend && Cab.CabBanda == Tipo && Cab.CabNome == CabNome && SetorExec.Contains(Cab.CabStrCod))
               .Select(Cab => new { Cab.CabTexto })
               .FirstOrDefault();

                if (result != null)
                {
                    return result.CabTexto;
                }
                return string.Empty;
            }
        }



        /// <summary>
        /// Header lookup for PEX and REC records. The record type itself is the header type, and
        /// the sector comes straight from the DTO's StrCod. All rows for that sector and type are
        /// loaded once and then split by band in memory.
        /// </summary>
        private DTOImpressao GetCabRodapePexRec(DTOImpressao dtoImpressao)
        {

            using (SmartDbDescritorContext SmartDbDescritorContext = _descritorContextFactory.CreateDbContext())
            {
                var cabs = SmartDbDescritorContext.Cabs.Where(x => x.CabStrCod == dtoImpressao.StrCod && x.CabTipo == dtoImpressao.TipoRegistro).ToList();

                // When the sector has no rows at all, the whole set falls back to sector 999. The
                // fallback is all-or-nothing, so a sector with only a footer row does not pick up
                // a 999 header.
                if (cabs.Count == 0)
                {
                    cabs = SmartDbDescritorContext.Cabs.Where(x => x.CabStrCod == "999" && x.CabTipo == dtoImpressao.TipoRegistro).ToList();
                }

                // Band C fills the header, R the footer and D the end-of-text block. With several
                // rows in a band, the first in list order is taken. A missing band leaves the
                // property null for the caller to replace.
                dtoImpressao.regCab = cabs.Where(x => x.CabBanda == "C").Select(x => x.CabTexto).FirstOrDefault();
                dtoImpressao.regRod = cabs.Where(x => x.CabBanda == "R").Select(x => x.CabTexto).FirstOrDefault();
                dtoImpressao.regFimDoTexto = cabs.Where(x => x.CabBanda == "D").Select(x => x.CabTexto).FirstOrDefault();
                // PplId comes from the D band row only, so a sector with header and footer rows
                // but no D row yields null here.
                dtoImpressao.PplId = cabs.Where(x => x.CabBanda == "D").Select(x => x.CabPplId).FirstOrDefault();


                return dtoImpressao;
            }
        }
        /// <summary>
        /// Resolves header and footer for a clinical record identified by patient, type code, code
        /// and date. It derives step by step the header type sOsmAtend, the header name CabNome,
        /// the executing sector sSetorExec, the alteration date and the PplId kept in
        /// nHspNomeFantasiaCod. It then reads the texts either from retained copies or from Cabs.
        /// It throws SmartErrorException when the record does not exist, and SmartWarningException
        /// when the regular path finds no usable header row.
        /// </summary>
        public DTOImpressao BuscaCabecalho(DTOImpressao dtoImpressao)
        {
            using (SmartDbDescritorContext SmartDbDescritorContext = _descritorContextFactory.CreateDbContext())
            {

                // These flags start false and gate the optional requester-sector branches below.
                // use_MV and params_MV are also rewritten while the type is being chosen.
                bool bCabFind = false;
                bool flgUsaSetorSolicitanteRCL = false;
                bool flgUsaSetorSolicitanteSmaSmk = false;
                bool flgConcatenaLDSLWSBWSWW_LBCBSCWW = false;
                bool use_MV = false;
                var params_MV = "";

                string CabNome = "";
                string sSetorSolic = "";
                string sSetorSolicSup = "";
                string sSetorExec = "";

                DateTime? DthrAlterCab = null;
                string sOsmAtend = "";
                // Starts at 0 rather than null, so when no step records a PplId the DTO receives
                // 0.
                int? nHspNomeFantasiaCod = 0;

                // The record is matched on all four key fields, including the exact date and time.
                // A DTO whose RclDthr differs in any part finds nothing and triggers the exception
                // below.
                var Rcl = SmartDbDescritorContext.Rcls.Where(Rcl => Rcl.RclPac == dtoImpressao.RclPac
                                                                && Rcl.RclTpcod == dtoImpressao.RclTpcod
                                                                && Rcl.RclCod == dtoImpressao.RclCod
                                                                && Rcl.RclDthr == dtoImpressao.RclDthr).FirstOrDefault();

                // SmkLd of the type S service row that has the record's code. It is read before
                // the null check, and later sends a fixed set of codes down the LDO path.
                var smkCab = SmartDbDescritorContext.Smks.Where(x => x.SmkCod == dtoImpressao.RclCod && x.SmkTipo == "S").Select(x => x.SmkLd).FirstOrDefault();

                if (Rcl == null)
                    throw new SmartErrorException("Registro Clínico não encontrado");

                // A record without an order number has no Osm row to read, so its header type
                // starts as LDO. Otherwise the order's OsmAtend becomes the starting type.
                if (Rcl.RclOsm == null)
                {
                    sOsmAtend = "LDO";
                }
                else
                {
                    var osm = SmartDbDescritorContext.Osms.Where(p => p.OsmSerie == Rcl.RclOsmSerie && p.OsmNum == Rcl.RclOsm).FirstOrDefault();
                    sOsmAtend = osm.OsmAtend;
                }

                // BRO, RVA and CQE each have their own shorter branches below. Every other
                // starting type, including LDO, runs the full resolution here, which starts from
                // the literal header name and may replace it with a service-specific one.
                if (sOsmAtend != "BRO" && sOsmAtend != "RVA" && sOsmAtend != "CQE")
                {
                    CabNome = "<nome>";
                    long nFindCab = 0;

                    // Runs only when flgUsaSetorSolicitanteRCL or flgUsaSetorSolicitanteSmaSmk is
                    // set. With the second flag alone, it counts D band rows of type LBW or LSW,
                    // then LBS, whose name equals the record code and whose sector is the
                    // requester, its superior or 999. Any hit switches the type to LAB.
                    if (((flgUsaSetorSolicitanteRCL || flgUsaSetorSolicitanteSmaSmk)) && nFindCab == 0 && !use_MV)
                    {
                        if (!flgUsaSetorSolicitanteRCL)
                        {
                            var _nFindCab = SmartDbDescritorContext.Cabs
                                .Count(c => new[] { "LBW", "LSW" }.Contains(c.CabTipo)
                                    && new[] { sSetorSolic, sSetorSolicSup, "999" }.Contains(c.CabStrCod)
                                    && c.CabNome == Rcl.RclCod
                                    && c.CabBanda == "D");

                            if (_nFindCab == 0)
                            {
                                _nFindCab = SmartDbDescritorContext.Cabs
                                    .Count(c => c.CabTipo == "LBS"
                                        && new[] { sSetorSolic, sSetorSolicSup, "999" }.Contains(c.CabStrCod)
                                        && c.CabNome == Rcl.RclCod
                                        && c.CabBanda == "D");
                            }

                            nFindCab = _nFindCab;
                        }

                        if (nFindCab > 0)
                        {
                            sOsmAtend = "LAB";
                        }

                        // With flgUsaSetorSolicitanteRCL and no count, an LDM D band row for those
                        // sectors switches the type to LDM. In the other case nFindCab is set back
                        // to 0, which lets the service-based step below run even after an LAB
                        // match.
                        if (flgUsaSetorSolicitanteRCL && nFindCab == 0 && !use_MV)
                        {
                            var lDMFind = SmartDbDescritorContext.Cabs.Count(c => c.CabTipo == "LDM" && new[] { sSetorSolic, sSetorSolicSup, "999" }.Contains(c.CabStrCod) && c.CabBanda == "D");

                            if (lDMFind > 0)
                            {
                                sOsmAtend = "LDM";
                            }
                        }
                        else
                        {
                            nFindCab = 0;
                        }
                    }

                    // Service-based step. A service whose SmkLd is 03, 15, 16 or 18 makes the type
                    // LDO and may then pick a specific header name. Other services get a specific
                    // name only when their code matches the MV parameter.
                    if (nFindCab == 0)
                    {
                        if (smkCab == "03" || smkCab == "15" || smkCab == "16" || smkCab == "18")
                        {
                            sOsmAtend = "LDO";

                            if (flgUsaSetorSolicitanteSmaSmk)
                            {
                                // The join links the service to header rows through SmkCabNome.
                                // When an LWS C band row exists for this service, its type, the
                                // service's header name and the row's PplId replace the current
                                // values.
                                var sqlFindSFFICh = (
                                    from smk in SmartDbDescritorContext.Smks
                                    join cab in SmartDbDescritorContext.Cabs on smk.SmkCabNome equals cab.CabNome
                                    where cab.CabTipo == "LWS"
                                       && cab.CabBanda == "C"
                                       && smk.SmkTipo == "S"
                                       && smk.SmkCod == Rcl.RclCod
                                    select new
                                    {
                                        cab.CabTipo,
                                        smk.SmkCabNome,
                                        cab.CabPplId
                                    }).FirstOrDefault();

                                if (sqlFindSFFICh != null)
                                {
                                    sOsmAtend = sqlFindSFFICh.CabTipo;
                                    CabNome = sqlFindSFFICh.SmkCabNome;
                                    nHspNomeFantasiaCod = sqlFindSFFICh.CabPplId;
                                }
                            }

                            if (string.IsNullOrEmpty(params_MV))
                            {
                                params_MV = ""; 
                            }

                            // An ATD parameter value makes the sample observation text the header
                            // name, with type ATD and requester sector 999. Otherwise an LDS C
                            // band row linked to the service is looked up the same way as LWS
                            // above, and if found it overrides the LWS result.
                            if (params_MV == "ATD")
                            {
                                CabNome = Rcl.RclObsAmostra;
                                sOsmAtend = params_MV;
                                sSetorSolic = "999";
                            }
                            else
                            {
                                var sqlFindSFFISF = (
                                    from smk in SmartDbDescritorContext.Smks
                                    join cab in SmartDbDescritorContext.Cabs on smk.SmkCabNome equals cab.CabNome
                                    where cab.CabTipo == "LDS"
                                       && cab.CabBanda == "C"
                                       && smk.SmkTipo == "S"
                                       && smk.SmkCod == Rcl.RclCod
                                    select new
                                    {
                                        cab.CabTipo,
                                        smk.SmkCabNome,
                                        cab.CabPplId
                                    }).FirstOrDefault();

                                if (sqlFindSFFISF != null)
                                {
                                    sOsmAtend = sqlFindSFFISF.CabTipo;
                                    CabNome = sqlFindSFFISF.SmkCabNome;
                                    nHspNomeFantasiaCod = sqlFindSFFISF.CabPplId;
                                }
                            }
                        }
                        else
                        {
                            // params_MV is fixed to "S;PARTOG" here and split on ';'. Only the
                            // second item is compared, so use_MV becomes true only for a record
                            // whose code is PARTOG. The value must hold at least two ';'-separated
                            // items for index 1 to exist.
                            use_MV = false;
                            params_MV = "S;PARTOG";

                            if (!string.IsNullOrEmpty(params_MV))
                            {
                                string[] parametrosArray = params_MV.Split(';');

                                var primeiroItem = parametrosArray[0];
                                var codigo = parametrosArray[1];

                                if (Rcl.RclCod == codigo)
                                {
                                    use_MV = true;
                                }
                            }

                            // A matching code takes the linked LDS C band row, if one exists, as
                            // its type, name and PplId.
                            if (use_MV)
                            {
                                var sqlFindSFFISF = (
                                    from smk in SmartDbDescritorContext.Smks
                                    join cab in SmartDbDescritorContext.Cabs on smk.SmkCabNome equals cab.CabNome
                                    where cab.CabTipo == "LDS"
                                       && cab.CabBanda == "C"
                                       && smk.SmkTipo == "S"
                                       && smk.SmkCod == Rcl.RclCod
                                    select new
                                    {
                                        cab.CabTipo,
                                        smk.SmkCabNome,
                                        cab.CabPplId
                                    }).FirstOrDefault();

                                if (sqlFindSFFISF != null)
                                {
                                    sOsmAtend = sqlFindSFFISF.CabTipo;
                                    CabNome = sqlFindSFFISF.SmkCabNome;
                                    nHspNomeFantasiaCod = sqlFindSFFISF.CabPplId;
                                }
                            }
                        }
                    }

                    // For LDO, LDS and LWS, the requester sector comes from the order item (Smm)
                    // when the record has a positive order series and an order number. A null
                    // series makes the comparison false, so such records take the service's SmkStr
                    // instead. The superior sector is then set equal to the requester sector.
                    if (sOsmAtend == "LDO" || sOsmAtend == "LDS" || sOsmAtend == "LWS")
                    {
                        int? setor = (int?)Rcl.RclOsmSerie ?? null;

                        if (setor > 0 && Rcl.RclOsm != null)
                        {
                            var smmStr = SmartDbDescritorContext.Smms
                                    .Where(smm => smm.SmmOsmSerie == Rcl.RclOsmSerie && smm.SmmOsm == Rcl.RclOsm && smm.SmmNum == Rcl.RclSmm)
                                    .Select(smm => smm.SmmStr)
                                    .FirstOrDefault();

                            // When neither the item nor the service supplies a sector, sSetorSolic
                            // keeps its earlier value. That value is empty unless the ATD path set
                            // it to 999.
                            if (smmStr != null)
                            {
                                sSetorSolic = smmStr;
                            }
                        }
                        else
                        {
                            var smkStr = SmartDbDescritorContext.Smks
                                    .Where(smks => smks.SmkTipo == "S" && smks.SmkCod == Rcl.RclCod)
                                    .Select(smm => smm.SmkStr)
                                    .FirstOrDefault();

                            if (smkStr != null)
                            {
                                sSetorSolic = smkStr;
                            }
                        }
                        sSetorSolicSup = sSetorSolic;
                    }
                    else
                    {
                        var smaStr = SmartDbDescritorContext.Smms
                            .Where(smm => smm.SmmOsmSerie == Rcl.RclOsmSerie && smm.SmmOsm == Rcl.RclOsm && smm.SmmNum == Rcl.RclSmm)
                            .Select(smm => smm.SmmStr)
                            .FirstOrDefault();
                    }

                    // With flgUsaSetorSolicitanteSmaSmk and flgConcatenaLDSLWSBWSWW_LBCBSCWW set,
                    // and a positive order series and number, the C band is probed for types LSW,
                    // LBW, LWS and LDW in that order. Each probe uses the current name and the
                    // requester sector, and the first type found is kept and marks the header as
                    // found.
                    if (!bCabFind && flgUsaSetorSolicitanteSmaSmk)
                    {
                        var setor = (int?)Rcl.RclOsmSerie ?? null;
                        var osm = (int?)Rcl.RclOsm ?? null;

                        if (setor > 0 && osm > 0)
                        {
                            if (flgConcatenaLDSLWSBWSWW_LBCBSCWW)
                            {
                                if (SmartDbDescritorContext.Cabs
                                    .Where(c => c.CabTipo == "LSW" && c.CabBanda == "C" && c.CabNome == CabNome && c.CabStrCod == sSetorSolic)
                                    .Select(c => new { c.CabStrCod, c.CabDthrUltAlter, c.CabPplId })
                                    .FirstOrDefault() != null)
                                {
                                    sOsmAtend = "LSW";
                                    bCabFind = true;
                                }
                                else if (SmartDbDescritorContext.Cabs
                                    .Where(c => c.CabTipo == "LBW" && c.CabBanda == "C" && c.CabNome == CabNome && c.CabStrCod == sSetorSolic)
                                    .Select(c => new { c.CabStrCod, c.CabDthrUltAlter, c.CabPplId })
                                    .FirstOrDefault() != null)
                                {
                                    sOsmAtend = "LBW";
                                    bCabFind = true;
                                }
                                else if (SmartDbDescritorContext.Cabs
                                    .Where(c => c.CabTipo == "LWS" && c.CabBanda == "C" && c.CabNome == CabNome && c.CabStrCod == sSetorSolic)
                                    .Select(c => new { c.CabStrCod, c.CabDthrUltAlter, c.CabPplId })
                                    .FirstOrDefault() != null)
                                {
                                    sOsmAtend = "LWS";
                                    bCabFind = true;
                                }
                                else if (SmartDbDescritorContext.Cabs
                                    .Where(c => c.CabTipo == "LDW" && c.CabBanda == "C" && c.CabNome == CabNome && c.CabStrCod == sSetorSolic)
                                    .Select(c => new { c.CabStrCod, c.CabDthrUltAlter, c.CabPplId })
                                    .FirstOrDefault() != null)
                                {
                                    sOsmAtend = "LDW";
                                    bCabFind = true;
                                }
                            }
                        }
                    }

                    // Regular path: a C band row for the current type, name and requester sector
                    // supplies the executing sector, the alteration date and the PplId.
                    if (!bCabFind)
                    {
                        var oCab = SmartDbDescritorContext.Cabs
                            .Where(c => c.CabTipo == sOsmAtend && c.CabBanda == "C" && c.CabNome == CabNome && c.CabStrCod == sSetorSolic)
                            .Select(c => new { c.CabStrCod, c.CabDthrUltAlter, c.CabPplId })
                            .FirstOrDefault();

                        if (oCab != null)
                        {
                            sSetorExec = oCab.CabStrCod;
                            DthrAlterCab = oCab.CabDthrUltAlter;
                            nHspNomeFantasiaCod = oCab.CabPplId;
                        }
                        else
                        {
                            // Without a row for the requester sector, the same type and name are
                            // retried at sector 999, with an empty type defaulting to LDO. If that
                            // also fails, the method stops with a warning, so this path never
                            // continues with an unresolved header.
                            if (sSetorSolic != "999" || oCab == null)
                            {
                                if (string.IsNullOrEmpty(sOsmAtend))
                                {
                                    sOsmAtend = "LDO";
                                }

                                oCab = SmartDbDescritorContext.Cabs
                                    .Where(c => c.CabTipo == sOsmAtend && c.CabBanda == "C" && c.CabNome == CabNome && c.CabStrCod == "999")
                                    .Select(c => new { c.CabStrCod, c.CabDthrUltAlter, c.CabPplId })
                                    .FirstOrDefault();
                            }

                            if (oCab == null)
                            {
                                throw new SmartWarningException("Não foi encontrado um cabeçalho configurado para o setor atual e nem para o setor 'Não Especificado'. Verifique as configurações de impressão.");
                            }

                            sSetorExec = oCab.CabStrCod;
                            DthrAlterCab = oCab.CabDthrUltAlter;
                            nHspNomeFantasiaCod = oCab.CabPplId;
                        }
                    }
                    // For a header found by the probe above, the PplId comes from the D band row
                    // of the requester sector. When that PplId is null, the C band of the superior
                    // sector and then the D band of the executing sector are tried. If neither
                    // exists, a warning is thrown.
                    if (bCabFind == true)
                    {
                        int? ppl_id = SmartDbDescritorContext.Cabs.Where(c => c.CabTipo == sOsmAtend && c.CabBanda == "D" && c.CabNome == CabNome && c.CabStrCod == sSetorSolic).FirstOrDefault().CabPplId;
                        if (ppl_id != null)
                        {
                            nHspNomeFantasiaCod = ppl_id;
                        }
                        else
                        {
                            var cabSup = SmartDbDescritorContext.Cabs.Where(c => c.CabTipo == sOsmAtend && c.CabBanda == "C" && c.CabNome == CabNome && c.CabStrCod == sSetorSolicSup).FirstOrDefault();
                            if (cabSup != null)
                            {
                                nHspNomeFantasiaCod = cabSup.CabPplId;
                            }
                            else
                            {
                                var cabExec = SmartDbDescritorContext.Cabs.Where(c => c.CabTipo == sOsmAtend && c.CabBanda == "D" && c.CabNome == CabNome && c.CabStrCod == sSetorExec).FirstOrDefault();

                                if (cabExec != null)
                                {
                                    nHspNomeFantasiaCod = cabExec.CabPplId;
                                }
                                else
                                {
                                    throw new SmartWarningException("Erro ao consultar cabeçalho genérico.");
                                }
                            }
                        }

                    }
                }
                else if (sOsmAtend == "RVA")
                {
                    // RVA uses 999 for both requester sectors and the order item's sector as the
                    // executing sector. It then checks the R band with the literal name, keeping
                    // the row's sector and date, or falls back to executing sector 999 with no
                    // date.
                    sSetorSolic = "999";
                    sSetorSolicSup = "999";

                    var smmStr = SmartDbDescritorContext.Smms
                        .Where(s => s.SmmOsmSerie == Rcl.RclOsmSerie && s.SmmOsm == Rcl.RclOsm && s.SmmNum == Rcl.RclSmm)
                        .Select(s => s.SmmStr)
                        .FirstOrDefault();

                    if (smmStr != null)
                    {
                        sSetorExec = smmStr;
                    }

                    var oCab = SmartDbDescritorContext.Cabs
                        .Where(c => c.CabTipo == sOsmAtend && c.CabBanda == "R" && c.CabNome == "<nome>" && c.CabStrCod == sSetorExec)
                        .Select(c => new { c.CabStrCod, c.CabDthrUltAlter })
                        .FirstOrDefault();

                    if (oCab != null)
                    {
                        sSetorExec = oCab.CabStrCod;
                        DthrAlterCab = oCab.CabDthrUltAlter;
                    }
                    else
                    {
                        sSetorExec = "999";
                    }
                }
                else if (sOsmAtend == "CQE")
                {
                    // CQE follows the RVA pattern but takes the executing sector from the order's
                    // OsmStr instead of the order item.
                    sSetorSolic = "999";
                    sSetorSolicSup = "999";

                    var osmStr = SmartDbDescritorContext.Osms
                            .Where(o => o.OsmSerie == Rcl.RclOsmSerie && o.OsmNum == Rcl.RclOsm)
                            .Select(o => o.OsmStr)
                            .FirstOrDefault();

                    if (osmStr != null)
                    {
                        sSetorExec = osmStr;
                    }

                    var oCab = SmartDbDescritorContext.Cabs
                            .Where(c => c.CabTipo == sOsmAtend && c.CabBanda == "R" && c.CabNome == "<nome>" && c.CabStrCod == sSetorExec)
                            .Select(c => new { c.CabStrCod, c.CabDthrUltAlter })
                            .FirstOrDefault();

                    if (oCab != null)
                    {
                        sSetorExec = oCab.CabStrCod;
                        DthrAlterCab = oCab.CabDthrUltAlter;
                    }
                    else
                    {
                        sSetorExec = "999";
                    }
                }
                else
                {
                    // On this branch only BRO remains, and it works with sector 999 throughout.
                    // Its header name is resolved from the BRO row further down.
                    sSetorExec = "999";
                    sSetorSolic = "999";
                    sSetorSolicSup = "999";
                }

                // Only LDS and LWS, or a header found by the probe, keep the service-derived name.
                // Every other type is read with the literal name, which also replaces the name set
                // by the ATD path.
                if (!bCabFind && sOsmAtend != "LDS" && sOsmAtend != "LWS")
                {
                    CabNome = "<nome>";
                }

                // BRO takes the header name, alteration date and PplId from the D band row whose
                // name equals the BRO row's BroTipo. Without a BRO row or a matching header, the
                // literal name stays.
                if (sOsmAtend == "BRO")
                {
                    var broTipo = SmartDbDescritorContext.Bros
                        .Where(b => b.BroOsmSerie == Rcl.RclOsmSerie && b.BroOsmNum == Rcl.RclOsm)
                        .Select(b => b.BroTipo)
                        .FirstOrDefault();

                    if (broTipo != null)
                    {
                        var bBroCab = SmartDbDescritorContext.Cabs
                            .Where(c => c.CabTipo == "BRO" && c.CabBanda == "D" && c.CabNome == broTipo)
                            .Select(c => new { c.CabNome, c.CabDthrUltAlter, c.CabPplId })
                            .FirstOrDefault();

                        if (bBroCab != null)
                        {
                            CabNome = bBroCab.CabNome;
                            DthrAlterCab = bBroCab.CabDthrUltAlter;
                            nHspNomeFantasiaCod = bBroCab.CabPplId;
                        }
                    }
                }
                else if (sOsmAtend == "CQE")
                {
                    // CQE reads the name from a D band row of the executing sector and retries at
                    // sector 999. After the retry, sSetorExec stays 999 even when no row is found
                    // there.
                    var oBroCab = SmartDbDescritorContext.Cabs
                            .Where(c => c.CabTipo == "CQE" && c.CabBanda == "D" && c.CabStrCod == sSetorExec)
                            .Select(c => new { c.CabNome, c.CabDthrUltAlter, c.CabPplId })
                            .FirstOrDefault();

                    if (oBroCab != null)
                    {
                        CabNome = oBroCab.CabNome;
                        DthrAlterCab = oBroCab.CabDthrUltAlter;
                        nHspNomeFantasiaCod = oBroCab.CabPplId;
                    }
                    else
                    {
                        sSetorExec = "999";
                        oBroCab = SmartDbDescritorContext.Cabs
                            .Where(c => c.CabTipo == "CQE" && c.CabBanda == "D" && c.CabStrCod == sSetorExec)
                            .Select(c => new { c.CabNome, c.CabDthrUltAlter, c.CabPplId })
                            .FirstOrDefault();

                        if (oBroCab != null)
                        {
                            CabNome = oBroCab.CabNome;
                            DthrAlterCab = oBroCab.CabDthrUltAlter;
                            nHspNomeFantasiaCod = oBroCab.CabPplId;
                        }
                    }
                }



                if (DthrAlterCab != null)
                {
                    string stramp = sOsmAtend + CabNome + sSetorExec + DthrAlterCab.ToString();
                    string strdbg = sOsmAtend + "<*>" + CabNome + "<*>" + sSetorExec + "<*>" + DthrAlterCab.ToString();
                }
                else
                {
                    string stramp = sOsmAtend + CabNome + sSetorExec;
                    string strdbg = sOsmAtend + "<*>" + CabNome + "<*>" + sSetorExec + "<*>";
                }

                if (sOsmAtend != "RVA")
                {
                    string firstChar = sOsmAtend.Substring(0, 1);
                }

                // Retained copies take priority: the highest RetNum recorded for this record
                // selects the stored header and footer. Casting to int? makes Max return null on
                // an empty set instead of throwing, and ?? turns that into 0. A record without
                // retained copies therefore reads the live Cabs rows through BuscarCab.
                int nRetNum = SmartDbDescritorContext.RclRets.Where(r => r.RetRclPac == Rcl.RclPac && r.RetRclTpcod == Rcl.RclTpcod && r.RetRclCod == Rcl.RclCod && r.RetRclDthr == Rcl.RclDthr).Max(r => (int?)r.RetNum) ?? 0;
                if (nRetNum > 0)
                {

                    // Stored copies are looked up by RetNum and band letter only; type, name and
                    // sector play no part.
                    dtoImpressao.regCab = SmartDbDescritorContext.RetCabs.Where(r => r.CabTipo == "C" && r.CabRetNum == nRetNum).Select(r => r.CabRte).FirstOrDefault();
                    dtoImpressao.regRod = SmartDbDescritorContext.RetCabs.Where(r => r.CabTipo == "R" && r.CabRetNum == nRetNum).Select(r => r.CabRte).FirstOrDefault();
                }
                else
                {
                    // Live texts for the C and R bands, matched by type, name and executing sector
                    // with BuscarCab's substring sector test.
                    dtoImpressao.regCab = this.BuscarCab(sOsmAtend, CabNome, sSetorExec, "C", DthrAlterCab);
                    dtoImpressao.regRod = this.BuscarCab(sOsmAtend, CabNome, sSetorExec, "R", DthrAlterCab);
                }

                string sHspStrCabCod = "";
                string sHspLoc = "";
                string _sHspStrCabCod = "";

                // Last fallback, taken only when the header is still empty and the record has no
                // positive order series. The sector comes from the patient's hospitalization row
                // or, failing that, from the matching location row. GetCabText is then retried
                // with progressively wider keys.
                if (dtoImpressao.regCab.IsNullOrEmpty())
                {
                    if (Rcl.RclOsmSerie == null || Rcl.RclOsmSerie <= 0)
                    {
                        var Result = (from rcl in SmartDbDescritorContext.Rcls
                                      join smk in SmartDbDescritorContext.Smks on rcl.RclCod equals smk.SmkCod
                                      where rcl.RclPac == dtoImpressao.RclPac && rcl.RclTpcod == dtoImpressao.RclTpcod && rcl.RclCod == dtoImpressao.RclCod && rcl.RclDthr == dtoImpressao.RclDthr
                                      select new { rcl.RclOsm, rcl.RclHsp, smk.SmkCabNome, smk.SmkStr }).FirstOrDefault();

                        if (Result != null)
                        {
                            var objHsp = SmartDbDescritorContext.Hsps.Where(h => h.HspPac == dtoImpressao.RclPac && h.HspNum == Rcl.RclHsp).
                                 Select(h => new { h.HspStrCod, h.HspLoc }).FirstOrDefault();

                            if (objHsp != null)
                            {

                                sHspStrCabCod = objHsp.HspStrCod;
                                sHspLoc = objHsp.HspLoc;

                            }
                            // A non-empty name selects type LDS; an empty one selects LDO with "%"
                            // passed as the name argument to GetCabText.
                            if (!string.IsNullOrEmpty(CabNome))
                            {
                                sOsmAtend = "LDS";
                            }
                            else
                            {
                                sOsmAtend = "LDO";
                                CabNome = "%";
                            }

                            if (!string.IsNullOrEmpty(sHspStrCabCod))
                            {
                                _sHspStrCabCod = sHspStrCabCod;
                            }
                            else if (!string.IsNullOrEmpty(sHspLoc))
                            {
                                sHspStrCabCod = SmartDbDescritorContext.Locs
                                    .Where(l => l.LocPac == dtoImpressao.RclPac && l.LocCod == sHspLoc)
                                    .Select(l => l.LocStr).FirstOrDefault();

                                _sHspStrCabCod = sHspStrCabCod;
                            }

                            dtoImpressao.regCab = GetCabText(sOsmAtend, _sHspStrCabCod, "C", CabNome);
                            dtoImpressao.regRod = GetCabText(sOsmAtend, _sHspStrCabCod, "R", CabNome);

                            // Retry order, for example with hospitalization sector 12, service
                            // sector 30 and no rows for 12: sector 12 fails, then sector 30 is
                            // tried. If that fails, sector 999 is tried with the current name, and
                            // if that also fails the name becomes the literal one. The final pair
                            // of calls runs regardless and overwrites the texts with what the last
                            // sector and name give.
                            if (string.IsNullOrEmpty(dtoImpressao.regCab) && _sHspStrCabCod != Result.SmkStr)
                            {
                                _sHspStrCabCod = Result.SmkStr;
                                dtoImpressao.regCab = GetCabText(sOsmAtend, _sHspStrCabCod, "C", CabNome);
                                dtoImpressao.regRod = GetCabText(sOsmAtend, _sHspStrCabCod, "R", CabNome);

                            }

                            if (string.IsNullOrEmpty(dtoImpressao.regCab))
                            {
                                _sHspStrCabCod = "999";
                            }

                            if (string.IsNullOrEmpty(dtoImpressao.regCab) && !string.IsNullOrEmpty(CabNome))
                            {
                                dtoImpressao.regCab = GetCabText(sOsmAtend, _sHspStrCabCod, "C", CabNome);
                                dtoImpressao.regRod = GetCabText(sOsmAtend, _sHspStrCabCod, "R", CabNome);
                                if (string.IsNullOrEmpty(dtoImpressao.regCab))
                                {
                                    CabNome = "<nome>";
                                }
                            }

                            dtoImpressao.regCab = GetCabText(sOsmAtend, _sHspStrCabCod, "C", CabNome);
                            dtoImpressao.regRod = GetCabText(sOsmAtend, _sHspStrCabCod, "R", CabNome);
                        }
                    }
                }

                // Publishes the PplId from the last step that recorded one, or 0 if none did.
                // regCab and regRod may still be null or empty here; BuscarCabecalhoRodape
                // substitutes them.
                dtoImpressao.PplId = nHspNomeFantasiaCod;

                return dtoImpressao;


            }

        }
        /// <summary>
        /// Returns the text of the first row with the given type, sector and band whose name
        /// contains p_sCabNome as a substring, or an empty string. For example, "ABC" matches both
        /// "ABC" and "XABCY". Unlike BuscarCab, the sector must match exactly.
        /// </summary>
        public string GetCabText(string p_sCabTipo, string p_sStrCod, string p_sbanda, string p_sCabNome)
        {
            // aqui vai buscar o cabecalho do setor que esta sendo executado a amostra
            using (SmartDbDescritorContext SmartDbDescritorContext = _descritorContextFactory.CreateDbContext())
            {
                var result = SmartDbDescritorContext.Cabs
              .Where(cab => cab.CabTipo == p_sCabTipo && cab.CabStrCod == p_sStrCod && cab.CabBanda == p_sbanda && cab.CabNome.Contains(p_sCabNome))
              .Select(cab => new { cab.CabTexto, cab.CabPplId })
              .FirstOrDefault();

                if (result != null)
                {
                    return result.CabTexto;
                }
                return "";
            }
        }
        /// <summary>
        /// Evaluates one descriptor field. It loads the Dces row, gathers order, item and
        /// hospitalization keys according to its DceFuncao, binds them to the SQL in DceQuery, and
        /// turns the first column of the first result row into text or an RTF picture. It returns
        /// an empty string when the descriptor is missing or the query yields nothing usable.
        /// </summary>
        public string ObterDce(int dceId, int pacReg, string smkTipo, string smkCod, DateTime? itemDthr, int hspNum)
        {
            using (SmartDbDescritorContext SmartDbDescritorContext = _descritorContextFactory.CreateDbContext())
            {
                using (SmartDbPedidoExameContext SmartDbPedidoExameContext = _pedidoExameContextFactory.CreateDbContext())
                {
                    using (SmartDbPscContext SmartDbPscContext = _pscContextFactory.CreateDbContext())
                    {

                        //* OBTER DADOS DO DICT
                        int rclOsmSerie = 0, rclOsm = 0, rclSmm = 0;
                        var rclSmmCodAmostra = "";

                        // A missing descriptor ends the call before the order or Apms contexts are
                        // queried.
                        var dce = SmartDbDescritorContext.Dces.Where(x => x.DceId == dceId).FirstOrDefault();
                        if (dce == null)
                            return ""; //* DCE não encontrado

                        // The function code decides where the keys come from. Codes not listed
                        // leave series, order, item and sample at 0 or empty and keep the caller's
                        // hspNum.
                        switch (dce.DceFuncao)
                        {
                            case "RCL":
                            case "CEX":
                            case "PCI":
                            case "CQE":
                            case "TAG":
                            case "DWA":
                            case "DW1":
                                // Record-based codes resolve the clinical record by patient, type,
                                // code and date, then its order item. Keys are copied only when
                                // both rows exist, so a record without an item binds zeros and an
                                // empty sample code.
                                if (!string.IsNullOrEmpty(smkCod))
                                {
                                    var rcl = SmartDbDescritorContext.Rcls.Where(x => x.RclPac == pacReg && x.RclTpcod == smkTipo && x.RclCod == smkCod && x.RclDthr == itemDthr).FirstOrDefault();

                                    if (rcl != null)
                                    {
                                        var smm = SmartDbDescritorContext.Smms.Where(x => x.SmmOsmSerie == rcl.RclOsmSerie && x.SmmOsm == rcl.RclOsm && x.SmmNum == rcl.RclSmm).FirstOrDefault();

                                        if (smm != null)
                                        {
                                            rclOsmSerie = (int)rcl.RclOsmSerie;
                                            rclOsm = (int)rcl.RclOsm;
                                            rclSmm = (int)rcl.RclSmm;
                                            rclSmmCodAmostra = smm.SmmCodAmostra;
                                        }
                                    }
                                }
                                break;

                            case "PEX":
                                // PEX reads the exam order for the patient at that date. Its null
                                // fields become 0 through GetValueOrDefault, and its
                                // hospitalization number replaces the hspNum argument.
                                var pexInfo = SmartDbPedidoExameContext.Pexs.Where(x => x.PexPac == pacReg && x.PexDthr == itemDthr).FirstOrDefault();
                                if (pexInfo != null)
                                {
                                    rclOsmSerie = pexInfo.PexOsmSerie.GetValueOrDefault();
                                    rclOsm = pexInfo.PexOsmNum.GetValueOrDefault();
                                    hspNum = pexInfo.PexHsp.GetValueOrDefault();
                                }
                                break;

                            case "APM":
                            case "PSC":
                                // APM and PSC replace only hspNum, taken from the Apms row for the
                                // patient and date.
                                var apmInfo = SmartDbPscContext.Apms.Where(x => x.ApmPac == pacReg && x.ApmDthr == itemDthr).FirstOrDefault();
                                if (apmInfo != null)
                                {
                                    hspNum = (int)apmInfo.ApmHsp;
                                }
                                break;
                        }

                        //* OBTER A QUERY DO DICT E EXECUTAR A QUERY COM:PARÂMETROS
                        string _query = dce.DceQuery;
                        // Each parameter is added only when its placeholder text occurs in the
                        // query, using a plain substring search. Several placeholders share one
                        // value; for example :serie, :os_serie and :sma_serie all bind the order
                        // series, and :ih, :sapcod, :galeria and :cap_num all bind hspNum.
                        DynamicParameters parameters = new DynamicParameters();

                        #region OBTER PARAMETROS DA QUERY 
                        if (_query.Contains(":paciente"))
                            parameters.Add("paciente", pacReg);

                        if (_query.Contains(":serie"))
                            parameters.Add("serie", rclOsmSerie);

                        if (_query.Contains(":os_serie"))
                            parameters.Add("os_serie", rclOsmSerie);

                        if (_query.Contains(":sma_serie"))
                            parameters.Add("sma_serie", rclOsmSerie);

                        if (_query.Contains(":num"))
                            parameters.Add("num", rclOsm);

                        if (_query.Contains(":os_num"))
                            parameters.Add("os_num", rclOsm);

                        if (_query.Contains(":sma_num"))
                            parameters.Add("sma_num", rclOsm);

                        if (_query.Contains(":item_num"))
                            parameters.Add("item_num", rclSmm);

                        if (_query.Contains(":servico"))
                            parameters.Add("servico", smkCod);

                        if (_query.Contains(":codigo"))
                            parameters.Add("codigo", smkCod);

                        if (_query.Contains(":dtrcl"))
                            parameters.Add("dtrcl", itemDthr);

                        if (_query.Contains(":dtini"))
                            parameters.Add("dtini", itemDthr);

                        if (_query.Contains(":dtfim"))
                            parameters.Add("dtfim", itemDthr);

                        if (_query.Contains(":cod_amostra"))
                            parameters.Add("cod_amostra", rclSmmCodAmostra);

                        if (_query.Contains(":lote"))
                            parameters.Add("lote", rclSmmCodAmostra);

                        if (_query.Contains(":id"))
                            parameters.Add("id", rclSmmCodAmostra);

                        if (_query.Contains(":ih"))
                            parameters.Add("ih", hspNum);

                        if (_query.Contains(":sapcod"))
                            parameters.Add("sapcod", hspNum);

                        if (_query.Contains(":galeria"))
                            parameters.Add("galeria", hspNum);

                        if (_query.Contains(":cap_num"))
                            parameters.Add("cap_num", hspNum);

                        // The login placeholder binds claim.Usuario, the only value not taken from
                        // the arguments or the lookups above.
                        if (_query.Contains(":login"))
                            parameters.Add("login", claim.Usuario);
                        #endregion

                        // The query runs through the base Dapper wrapper. Only the first row is
                        // used, read as a column-name to value dictionary, and its first column is
                        // the field value.
                        var dados = _databaseSmart.QueryDynamic<dynamic>(_query, parameters);
                        if (dados != null && dados.Count > 0)
                        {
                        var dado = dados[0] as IDictionary<string, object>;

                        if (dado.Values.FirstOrDefault() is object valor)
                        {
                            // Convertendo o valor para byte[] (BLOB)
                            byte[] blob = null;

                            // A binary value becomes RTF only for image descriptors (DceTipo I)
                            // with a non-empty blob. The bitmap is converted to WMF, hex-encoded
                            // and wrapped in a \pict group with fixed size and scaling. Other
                            // binary values and a null first column fall through to the empty
                            // string, and non-binary values are returned through ToString.
                            if (valor is byte[])
                            {
                                blob = (byte[])valor;
                                if (blob.Length != 0 && dce.DceTipo == "I")
                                {
                                    using (var ms = new MemoryStream(blob))
                                    {
                                        using (var bmp = new Bitmap(ms))
                                        {
                                            var sImgWMF = Imagens.ConverterImagemParaHex(Imagens.ConverterBitmapParaWMF(bmp));
                                            return @"{\pict\wmetafile8\picw2032\pich1439\picwgoal1440\pichgoal1020\picscalex100\picscaley100\blipupi120 " + sImgWMF + @"}";
                                        }
                                    }
                                }
                            }
                            else return valor.ToString();
                        }
                    }
                        return "";
                    }
                }
            }
        }
        /// <summary>
        /// Pass-through to FormulasPreCadastradas.CalcularFormula with the same formula text and
        /// argument array.
        /// </summary>
        public double calculaFormula(string formula, double[] args)
        {
            return FormulasPreCadastradas.CalcularFormula(formula, args);
        }
    }
}
