/*
 * Builds the header and footer texts (regCab, regRod) used to print a clinical record, by
 * resolving a cab type, name and sector and reading the matching texts through
 * IDescritorRepository. BuscarCabecalhoRodapeAsync is the entry point: PEX and REC records go to
 * GetCabRodapePexRecAsync, and all others go to BuscaCabecalhoAsync. BuscaCabecalhoAsync refines
 * sOsmAtend, sCabNome, sSetorSolic and sSetorExec step by step, and each query uses values set by
 * the ones before it. It then reads either the texts of a stored reprint or the current cab texts.
 * The remaining methods wrap single repository calls for descritor texts, attributes and formulas,
 * and the DTO passed in is filled and returned.
 */
using Smart.Application.DTO.Descritor;
using Smart.Application.DTO.Impressao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Util;

namespace Smart.Application.Services.Cadastros;

public sealed class DescritorService
{
    /// <summary>
    /// Every query in the methods below goes through this repository.
    /// </summary>
    private readonly IDescritorRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;

    public DescritorService(
        IDescritorRepository repository,
        IUnitOfWork unitOfWork,
        IRequestContext requestContext)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
    }

    public async Task<DTOImpressao> BuscarCabecalhoRodapeAsync(DTOImpressao dtoImpressao)
    {
        // PEX and REC share one path, which reads cabs by the DTO's StrCod and its record type.
        // Every other type goes through the full resolution in BuscaCabecalhoAsync.
        if (dtoImpressao.TipoRegistro == "PEX")
            dtoImpressao = await GetCabRodapePexRecAsync(dtoImpressao);
        else if (dtoImpressao.TipoRegistro == "REC")
            dtoImpressao = await GetCabRodapePexRecAsync(dtoImpressao);
        else
            dtoImpressao = await BuscaCabecalhoAsync(dtoImpressao);

        // Null or empty texts become RtfUtil.rtfVazio, so callers receive that value instead of
        // null or an empty string.
        if (string.IsNullOrEmpty(dtoImpressao.regCab))
            dtoImpressao.regCab = RtfUtil.rtfVazio;

        if (string.IsNullOrEmpty(dtoImpressao.regRod))
            dtoImpressao.regRod = RtfUtil.rtfVazio;

        return dtoImpressao;
    }

    /// <summary>
    /// Reads ATD cabs in sector 999 by the trimmed name, using band C for the header and band R for
    /// the footer. A null or blank cabNome skips both queries, and the same rtfVazio fallback then
    /// applies.
    /// </summary>
    public async Task<DTOImpressao> BuscarCabecalhoRodapeAtestadoAsync(DTOImpressao dtoImpressao, string? cabNome)
    {
        // Trimming first means a name made only of spaces is treated like a missing one.
        string nome = cabNome?.Trim() ?? "";

        dtoImpressao.regCab = string.IsNullOrEmpty(nome)
            ? null
            : await _repository.BuscarCabTextoPorTipoStrCodBandaNomeAsync("ATD", "999", "C", nome);

        dtoImpressao.regRod = string.IsNullOrEmpty(nome)
            ? null
            : await _repository.BuscarCabTextoPorTipoStrCodBandaNomeAsync("ATD", "999", "R", nome);

        if (string.IsNullOrEmpty(dtoImpressao.regCab))
            dtoImpressao.regCab = RtfUtil.rtfVazio;

        if (string.IsNullOrEmpty(dtoImpressao.regRod))
            dtoImpressao.regRod = RtfUtil.rtfVazio;

        return dtoImpressao;
    }

    /// <summary>
    /// Busca cabeçalho e rodapé para o registro clínico atual.
    /// Preenche regCab, regRod no DTOImpressao.
    /// </summary>
    public async Task<DTOImpressao> BuscaCabecalhoAsync(DTOImpressao dtoImpressao)
    {
        // Set when an ATD or web cab has already been chosen. It skips the generic cab lookup
        // further down, switches on the PplId search and keeps sCabNome from being reset before
        // the texts are read.
        bool vlbCabecLocalizado = false;
        bool vlbUsoWeb = false;
        bool i_beMail = false;
        bool vlbUsoLab = false;
        bool vlbPartograma = false;
        // Starts at 0 and is overwritten by each cab lookup that finds a row, so the last
        // successful lookup decides the PplId written to the DTO at the end.
        int? vllCabPplID = 0;

        // Holds the cab type being resolved. It selects the branches below and is the type used
        // when the texts are finally read.
        string sOsmAtend = "";
        string sAmo = "";
        string sSetorExec = "";
        string sCabTipo = "";
        string sCabNome = "";
        string sSetorSolic = "";
        string sSetorSolicSup = "";
        DateTime? dtAlterCab = null;

        // Busca dados do RCL atual
        var rcl = await _repository.BuscarRclPorChaveAsync(
            dtoImpressao.RclPac, dtoImpressao.RclTpcod, dtoImpressao.RclCod, dtoImpressao.RclDthr);

        // SmkLd is read before the null check on rcl and defaults to "" when nothing is found. The
        // values 03, 15, 16 and 18 select the LDO path below.
        var smkLdResult = await _repository.BuscarSmkLdPorCodETipoAsync(dtoImpressao.RclCod, "S");
        string SmkLd = smkLdResult ?? "";

        // A missing record stops the whole lookup with SmartErrorException instead of returning
        // empty texts.
        if (rcl == null)
            throw new SmartErrorException("Registro Clínico não encontrado");

        // A record without RclOsm starts as LDO. Otherwise the type comes from the OSM by series
        // and number, and becomes "" when the OSM is not found.
        if (rcl.RclOsm == null)
        {
            sOsmAtend = "LDO";
        }
        else
        {
            var osmResult = await _repository.BuscarOsmAtendPorSerieENumAsync(rcl.RclOsmSerie, rcl.RclOsm!.Value);
            sOsmAtend = osmResult ?? "";
        }

        // BRO, RVA and CQE skip the name and sector resolution and use their own branches below.
        // Any other value, including "", goes through it.
        if (sOsmAtend != "BRO" && sOsmAtend != "RVA" && sOsmAtend != "CQE")
        {
            // Default cab name for the lookups until a specific cab supplies one.
            sCabNome = "<nome>";
            long nTeste = 0;

            // Counts D-band cabs linked to the record in the requester's sectors or 999 to choose
            // between LAB and LDM. nTeste carries the count into the check that follows.
            if ((i_beMail || vlbUsoWeb) && nTeste == 0 && !vlbPartograma)
            {
                // Verificar "1 ou mais documentos" para este paciente
                if (!i_beMail)
                {
                    int cabsWebCount = await _repository.ContarCabsPorTiposESetoresAsync(
                        new[] { "LBW", "LSW" },
                        new[] { sSetorSolic, sSetorSolicSup, "999" },
                        rcl.RclCod, "D");

                    if (cabsWebCount == 0)
                    {
                        cabsWebCount = await _repository.ContarCabsPorTipoESetoresAsync(
                            "LBS", new[] { sSetorSolic, sSetorSolicSup, "999" }, rcl.RclCod, "D");
                    }
                    nTeste = cabsWebCount;
                }

                if (nTeste > 0)
                {
                    sOsmAtend = "LAB";
                }

                if (i_beMail && nTeste == 0 && !vlbPartograma)
                {
                    var mailCount = await _repository.ContarCabsPorTipoESetoresSemNomeAsync(
                        "LDM", new[] { sSetorSolic, sSetorSolicSup, "999" }, "D");
                    if (mailCount > 0)
                        sOsmAtend = "LDM";
                }
                else
                {
                    nTeste = 0;
                }
            }

            // nTeste == 0 means no counted cab decided the type, so it is resolved from SmkLd
            // instead.
            if (nTeste == 0)
            {
                // For example, SmkLd "15" enters this LDO path, while "01" takes the else path and
                // becomes LAB.
                if (SmkLd == "03" || SmkLd == "15" || SmkLd == "16" || SmkLd == "18")
                {
                    sOsmAtend = "LDO";
                    (string cabTipo, string cabNome, int? pplId)? cabWeb = null;

                    if (vlbUsoWeb)
                    {
                        cabWeb = await _repository.BuscarSmkComCabPorCodETipoAsync(rcl.RclCod, "LWS", "C");
                        if (cabWeb != null)
                        {
                            sOsmAtend = cabWeb.Value.cabTipo;
                            sCabNome = cabWeb.Value.cabNome;
                            vllCabPplID = cabWeb.Value.pplId;
                        }
                    }

                    // Without a web cab, RclObsAmostra is checked as the name of an ATD cab in
                    // sector 999. On a match, that name and sector 999 are fixed and
                    // vlbCabecLocalizado is set. Otherwise the LDS cab linked to the record
                    // supplies the type, name and PplId.
                    if (!vlbUsoWeb || cabWeb == null)
                    {
                        // Verificar se o Cabeçalho adequado é um Atendimento
                        if (!string.IsNullOrWhiteSpace(rcl.RclObsAmostra))
                        {
                            var tipoResult = await _repository.BuscarCabTipoPorNomeSetorBandaAsync(
                                rcl.RclObsAmostra.Trim(), "999", "C");
                            sCabTipo = tipoResult ?? "";
                        }
                        else sCabTipo = "";

                        if (sCabTipo == "ATD")
                        {
                            sCabNome = rcl.RclObsAmostra.Trim();
                            sOsmAtend = sCabTipo;
                            sSetorSolic = "999";
                            sSetorExec = "999";
                            vlbCabecLocalizado = true;
                        }
                        else
                        {
                            var cabLds = await _repository.BuscarSmkComCabPorCodETipoAsync(rcl.RclCod, "LDS", "C");
                            if (cabLds != null)
                            {
                                sOsmAtend = cabLds.Value.cabTipo;
                                sCabNome = cabLds.Value.cabNome;
                                vllCabPplID = cabLds.Value.pplId;
                            }
                        }
                    }
                }
                else
                {
                    if (sOsmAtend != "BRO" && sOsmAtend != "RVA" && sOsmAtend != "CQE")
                        sOsmAtend = "LAB";

                    vlbPartograma = false;
                    // Splitting "S;PARTOG" on ';' gives ["S", "PARTOG"]. The record counts as the
                    // partograma when its RclCod equals bul[1], and its LDS cab then supplies the
                    // type, name and PplId.
                    string sCabCharPartog = "S;PARTOG";

                    // Verificar se formulário é o Partograma
                    if (!string.IsNullOrEmpty(sCabCharPartog))
                    {
                        string[] bul = sCabCharPartog.Split(';');
                        string rcl_cod = bul[1];

                        if (rcl.RclCod == rcl_cod)
                            vlbPartograma = true;
                    }

                    if (vlbPartograma)
                    {
                        var cabPartog = await _repository.BuscarSmkComCabPorCodETipoAsync(rcl.RclCod, "LDS", "C");
                        if (cabPartog != null)
                        {
                            sOsmAtend = cabPartog.Value.cabTipo;
                            sCabNome = cabPartog.Value.cabNome;
                            vllCabPplID = cabPartog.Value.pplId;
                        }
                    }
                }
            }

            // For LDO, LDS and LWS, the requesting sector comes from the SMM of the OSM when the
            // record has an OSM with series > 0. Otherwise it comes from the SMK of the record
            // code. sSetorSolicSup mirrors the result.
            if (sOsmAtend == "LDO" || sOsmAtend == "LDS" || sOsmAtend == "LWS")
            {
                if (rcl.RclOsmSerie > 0 && rcl.RclOsm != null)
                {
                    var smmResult = await _repository.BuscarSmmStrPorOsmAsync(
                        rcl.RclOsmSerie, rcl.RclOsm!.Value, rcl.RclSmm);
                    if (smmResult != null)
                        sSetorSolic = smmResult;
                }
                else
                {
                    var smkResult = await _repository.BuscarSmkStrPorCodETipoAsync(rcl.RclCod, "S");
                    if (smkResult != null)
                        sSetorSolic = smkResult;
                }

                sSetorSolicSup = sSetorSolic;
            }
            // Laboratório
            else if (sOsmAtend == "LAB")
            {
                // For LAB, the requesting sector comes from the OSM and falls back to "999" when
                // there is no OSM or the lookup returns empty. The same value is also used as the
                // executing sector.
                if (rcl.RclOsmSerie > 0 && rcl.RclOsm != null && rcl.RclOsm > 0)
                {
                    var osmStrResult = await _repository.BuscarOsmStrPorSerieENumAsync(
                        rcl.RclOsmSerie, rcl.RclOsm!.Value);
                    sSetorSolic = !string.IsNullOrEmpty(osmStrResult) ? osmStrResult : "999";
                }
                else
                {
                    sSetorSolic = "999";
                }

                sSetorSolicSup = sSetorSolic;
                sSetorExec = sSetorSolic;
            }
            else
            {
                var smmResult = await _repository.BuscarSmmStrPorOsmAsync(
                    rcl.RclOsmSerie, rcl.RclOsm, rcl.RclSmm);
            }

            // Busca Nome e Setor do Cabeçalho Executor
            if (!vlbCabecLocalizado)
            {
                // The web chain tries LSW, LBW, LWS and LDW in that order with the current name
                // and requesting sector. The first match fixes sOsmAtend and marks the cab as
                // found.
                if (vlbUsoWeb)
                {
                    if (rcl.RclOsmSerie > 0 && rcl.RclOsm > 0)
                    {
                        if (vlbUsoLab)
                        {
                            var lswResult = await _repository.BuscarCabPorTipoBandaNomeSetorAsync("LSW", "C", sCabNome, sSetorSolic);
                            if (lswResult != null)
                            {
                                sOsmAtend = "LSW";
                                vlbCabecLocalizado = true;
                            }
                            else
                            {
                                var lbwResult = await _repository.BuscarCabPorTipoBandaNomeSetorAsync("LBW", "C", sCabNome, sSetorSolic);
                                if (lbwResult != null)
                                {
                                    sOsmAtend = "LBW";
                                    vlbCabecLocalizado = true;
                                }
                                else
                                {
                                    var lwsResult = await _repository.BuscarCabPorTipoBandaNomeSetorAsync("LWS", "C", sCabNome, sSetorSolic);
                                    if (lwsResult != null)
                                    {
                                        sOsmAtend = "LWS";
                                        vlbCabecLocalizado = true;
                                    }
                                    else
                                    {
                                        var ldwResult = await _repository.BuscarCabPorTipoBandaNomeSetorAsync("LDW", "C", sCabNome, sSetorSolic);
                                        if (ldwResult != null)
                                        {
                                            sOsmAtend = "LDW";
                                            vlbCabecLocalizado = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (!vlbCabecLocalizado)
                {
                    // The generic lookup tries the requesting sector first. For example, LAB with
                    // sector "120" queries "120", then "999", and sets sSetorExec to "999" when
                    // both miss.
                    var cabResult = await _repository.BuscarCabPorTipoBandaNomeSetorCompletoAsync(
                        sOsmAtend, "C", sCabNome, sSetorSolic);

                    if (cabResult != null)
                    {
                        sSetorExec = cabResult.CabStrCod;
                        dtAlterCab = cabResult.CabDthrUltAlter;
                        vllCabPplID = cabResult.CabPplId;
                    }
                    else
                    {
                        if (sSetorSolic != "999" || cabResult == null)
                        {
                            if (string.IsNullOrEmpty(sOsmAtend))
                                sOsmAtend = "LDO";

                            // An empty type defaults to LDO before the retry in sector 999.
                            cabResult = await _repository.BuscarCabPorTipoBandaNomeSetorCompletoAsync(
                                sOsmAtend, "C", sCabNome, "999");

                            if (cabResult != null)
                            {
                                sSetorExec = cabResult.CabStrCod;
                                dtAlterCab = cabResult.CabDthrUltAlter;
                                vllCabPplID = cabResult.CabPplId;
                            }
                            else
                            {
                                sSetorExec = "999";
                            }
                        }
                        else
                        {
                            sSetorExec = "999";
                        }
                    }
                }

                // For a cab fixed earlier, the PplId is tried in this order: band D with the
                // requesting sector, band C with the superior sector, then band D with the
                // executing sector. The first row found wins, and otherwise the earlier value
                // stays.
                if (vlbCabecLocalizado)
                {
                    var vllCabPplIDBusca = await _repository.BuscarCabPplIdPorTipoBandaNomeSetorAsync(
                        sOsmAtend, "D", sCabNome, sSetorSolic);

                    if (vllCabPplIDBusca != null)
                    {
                        vllCabPplID = vllCabPplIDBusca;
                    }
                    else
                    {
                        var cabSup = await _repository.BuscarCabPorTipoBandaNomeSetorSupAsync(
                            sOsmAtend, "C", sCabNome, sSetorSolicSup);

                        if (cabSup != null)
                        {
                            vllCabPplID = cabSup.CabPplId;
                        }
                        else
                        {
                            var cabExec = await _repository.BuscarCabPorTipoBandaNomeSetorExecAsync(
                                sOsmAtend, "D", sCabNome, sSetorExec);

                            if (cabExec != null)
                                vllCabPplID = cabExec.CabPplId;
                        }
                    }
                }
            }
        }
        else if (sOsmAtend == "RVA")
        {
            // sOsmAtend is RVA here only when it came from the OSM lookup, which needs RclOsm, so
            // RclOsm!.Value holds. The executing sector comes from the SMM, then from the R-band
            // cab, with "999" on a miss.
            sSetorSolic = "999";
            sSetorSolicSup = "999";

            var smmResult = await _repository.BuscarSmmStrPorOsmAsync(rcl.RclOsmSerie, rcl.RclOsm!.Value, rcl.RclSmm);
            if (smmResult != null) sSetorExec = smmResult;

            var rvaResult = await _repository.BuscarCabPorTipoBandaNomeSetorAsync(sOsmAtend, "R", "<nome>", sSetorExec);
            if (rvaResult != null)
            {
                sSetorExec = rvaResult.Value.cabStrCod;
                dtAlterCab = rvaResult.Value.cabDthrUltAlter;
            }
            else
            {
                sSetorExec = "999";
            }
        }
        else if (sOsmAtend == "CQE")
        {
            // As in the RVA branch, CQE here comes from the OSM lookup. The executing sector is
            // taken from the OSM, then from the R-band CQE cab, with "999" on a miss.
            sSetorSolic = "999";
            sSetorSolicSup = "999";

            var osmResult = await _repository.BuscarOsmStrPorSerieENumAsync(rcl.RclOsmSerie, rcl.RclOsm!.Value);
            if (osmResult != null) sSetorExec = osmResult;

            var cqeResult = await _repository.BuscarCabPorTipoBandaNomeSetorAsync(sOsmAtend, "R", "<nome>", sSetorExec);
            if (cqeResult != null)
            {
                sSetorExec = cqeResult.Value.cabStrCod;
                dtAlterCab = cqeResult.Value.cabDthrUltAlter;
            }
            else
            {
                sSetorExec = "999";
            }
        }
        else
        {
            // This branch is reached only by BRO, and all of its sectors become "999".
            sSetorExec = "999";
            sSetorSolic = "999";
            sSetorSolicSup = "999";
        }

        // Unless a cab was fixed or the type is LDS or LWS, the name returns to "<nome>". This
        // drops names taken from other lookups before the texts are read.
        if (!vlbCabecLocalizado && sOsmAtend != "LDS" && sOsmAtend != "LWS")
            sCabNome = "<nome>";

        if (sOsmAtend == "BRO")
        {
            // A BRO name comes from the BRO tipo of the OSM and then from the D-band BRO cab with
            // that name. Nothing changes when either lookup misses.
            var broResult = await _repository.BuscarBroTipoPorOsmAsync(rcl.RclOsmSerie, rcl.RclOsm!.Value);
            if (broResult != null)
            {
                var broCabResult = await _repository.BuscarCabPorTipoBandaNomeAsync("BRO", "D", broResult);
                if (broCabResult != null)
                {
                    sCabNome = broCabResult.Value.cabNome;
                    dtAlterCab = broCabResult.Value.cabDthrUltAlter;
                    vllCabPplID = broCabResult.Value.cabPplId;
                }
            }
        }
        else if (sOsmAtend == "CQE")
        {
            // CQE takes its name from the D-band cab in the executing sector and retries in sector
            // "999" when there is none.
            var cqeCabResult = await _repository.BuscarCabPorTipoBandaSetorAsync("CQE", "D", sSetorExec);
            if (cqeCabResult != null)
            {
                sCabNome = cqeCabResult.Value.cabNome;
                dtAlterCab = cqeCabResult.Value.cabDthrUltAlter;
                vllCabPplID = cqeCabResult.Value.cabPplId;
            }
            else
            {
                sSetorExec = "999";
                cqeCabResult = await _repository.BuscarCabPorTipoBandaSetorAsync("CQE", "D", sSetorExec);
                if (cqeCabResult != null)
                {
                    sCabNome = cqeCabResult.Value.cabNome;
                    dtAlterCab = cqeCabResult.Value.cabDthrUltAlter;
                    vllCabPplID = cqeCabResult.Value.cabPplId;
                }
            }
        }

        // Keeps the first letter of the type, so "LAB" gives "L".
        if (sOsmAtend != "RVA")
            sAmo = sOsmAtend.Substring(0, 1);

        // A stored reprint of this record takes precedence. Its texts are returned instead of
        // the current header texts.
        int nRegNum = await _repository.BuscarMaxRetNumPorRclAsync(rcl.RclPac, rcl.RclTpcod, rcl.RclCod, rcl.RclDthr);
        int nRetNum = nRegNum;

        if (nRetNum > 0)
        {
            dtoImpressao.regCab = await _repository.BuscarRetCabPorTipoERetNumAsync("C", nRetNum);
            dtoImpressao.regRod = await _repository.BuscarRetCabPorTipoERetNumAsync("R", nRetNum);
        }
        else
        {
            // Without a reprint, the texts are read by type, name and executing sector, with band
            // C for the header and band R for the footer.
            dtoImpressao.regCab = await BuscarCabAsync(sOsmAtend, sCabNome, sSetorExec, "C", dtAlterCab);
            dtoImpressao.regRod = await BuscarCabAsync(sOsmAtend, sCabNome, sSetorExec, "R", dtAlterCab);
        }

        // Cabeçalho personalizado por hospital/nome de hospital
        string sHspStrCod = "";
        string sHspLoc = "";
        string sStrCod = "";

        // The hospital fallback runs only when no header text was found and the record has no OSM
        // series (null or ≤ 0).
        if (string.IsNullOrEmpty(dtoImpressao.regCab) && (rcl.RclOsmSerie == null || rcl.RclOsmSerie <= 0))
        {
            var rclSmkResult = await _repository.BuscarRclComSmkPorChaveAsync(
                dtoImpressao.RclPac, dtoImpressao.RclTpcod, dtoImpressao.RclCod, dtoImpressao.RclDthr);

            if (rclSmkResult != null)
            {
                // The sector is taken first from the hospital's own sector and, when that is
                // empty, from the sector of the hospital's location.
                var hspResult = await _repository.BuscarHspPorPacENumAsync(dtoImpressao.RclPac, rcl.RclHsp);
                if (hspResult != null)
                {
                    sHspStrCod = hspResult.Value.HspStrCod;
                    sHspLoc = hspResult.Value.HspLoc;
                }

                // A non-empty name is searched as an LDS cab. An empty name is searched as an LDO
                // cab with "%" as the name.
                if (!string.IsNullOrEmpty(sCabNome))
                    sCabTipo = "LDS";
                else
                {
                    sCabTipo = "LDO";
                    sCabNome = "%";
                }

                if (!string.IsNullOrEmpty(sHspStrCod))
                    sStrCod = sHspStrCod;
                else if (!string.IsNullOrEmpty(sHspLoc))
                {
                    sHspStrCod = await _repository.BuscarLocStrPorPacECodAsync(dtoImpressao.RclPac, sHspLoc);
                    sStrCod = sHspStrCod;
                }

                dtoImpressao.regCab = await GetCabTextAsync(sCabTipo, sStrCod, "C", sCabNome);
                dtoImpressao.regRod = await GetCabTextAsync(sCabTipo, sStrCod, "R", sCabNome);

                // When nothing was found and the record's SMK sector differs from the one just
                // tried, the queries are repeated with the SMK sector.
                if (string.IsNullOrEmpty(dtoImpressao.regCab) && sStrCod != rclSmkResult.Value.SmkStr)
                {
                    sStrCod = rclSmkResult.Value.SmkStr;
                    dtoImpressao.regCab = await GetCabTextAsync(sCabTipo, sStrCod, "C", sCabNome);
                    dtoImpressao.regRod = await GetCabTextAsync(sCabTipo, sStrCod, "R", sCabNome);
                }

                // When the header is still missing, the sector drops to "999". If the named lookup
                // there also fails, the name returns to "<nome>".
                if (string.IsNullOrEmpty(dtoImpressao.regCab))
                    sStrCod = "999";

                if (string.IsNullOrEmpty(dtoImpressao.regCab) && !string.IsNullOrEmpty(sCabNome))
                {
                    dtoImpressao.regCab = await GetCabTextAsync(sCabTipo, sStrCod, "C", sCabNome);
                    dtoImpressao.regRod = await GetCabTextAsync(sCabTipo, sStrCod, "R", sCabNome);

                    if (string.IsNullOrEmpty(dtoImpressao.regCab))
                        sCabNome = "<nome>";
                }

                // The final pair of queries uses whatever sector and name remain, so the returned
                // texts match the last combination tried.
                dtoImpressao.regCab = await GetCabTextAsync(sCabTipo, sStrCod, "C", sCabNome);
                dtoImpressao.regRod = await GetCabTextAsync(sCabTipo, sStrCod, "R", sCabNome);
            }
        }

        // Holds the PplId of the last successful cab lookup, or 0 when none matched.
        dtoImpressao.PplId = vllCabPplID;

        return dtoImpressao;
    }

    /// <summary>
    /// Busca texto do cabeçalho/rodapé por tipo, setor, banda e nome.
    /// </summary>
    public async Task<string> GetCabTextAsync(string p_sCabTipo, string p_sStrCod, string p_sbanda, string p_sCabNome)
    {
        // A null result becomes "", so callers' IsNullOrEmpty checks treat a missing row and an
        // empty text alike.
        var result = await _repository.BuscarCabTextoPorTipoStrCodBandaNomeAsync(
            p_sCabTipo, p_sStrCod, p_sbanda, p_sCabNome);

        return result ?? "";
    }

    /// <summary>
    /// Obtém o texto do descritor (DCE).
    /// </summary>
    public async Task<string?> ObterDceAsync(
        int dceId, int pacReg, string smkTipo, string smkCod, DateTime? itemDthr, int hspNum)
    {
        // Passes all keys straight to the repository and returns its text, which may be null.
        return await _repository.ObterDce(dceId, pacReg, smkTipo, smkCod, itemDthr, hspNum);
    }

    /// <summary>
    /// Obtém os atributos (campos) de um descritor (formulário RCL).
    /// </summary>
    public async Task<List<DTOAtributosDescritor>> ObterAtributosRclAsync(string smkCod, string smkTipo)
    {
        // Copies each repository row into a DTOAtributosDescritor in the repository's order. An
        // empty result gives an empty list.
        var data = await _repository.BuscarAtributosPorSmkCodETipoAsync(smkCod, smkTipo);

        var atributos = new List<DTOAtributosDescritor>();
        foreach (var item in data)
        {
            atributos.Add(new DTOAtributosDescritor
            {
                dsc_cod = item.dscCod,
                atr_num = item.atrNum,
                atr_tipo = item.atrTipo,
                atr_form = item.atrForm,
                atr_rot = item.atrRot,
                atr_formtab = item.atrFormtab
            });
        }

        return atributos;
    }

    private async Task<DTOImpressao> GetCabRodapePexRecAsync(DTOImpressao dtoImpressao)
    {
        // Cabs are read for the DTO's sector and record type. Sector "999" is queried only when
        // that returns no rows.
        var cabs = await _repository.BuscarCabsPorStrCodETipoAsync(dtoImpressao.StrCod, dtoImpressao.TipoRegistro);

        if (cabs.Count == 0)
        {
            cabs = await _repository.BuscarCabsPorStrCodETipoAsync("999", dtoImpressao.TipoRegistro);
        }

        // Each band takes the text of its first cab: C for the header, R for the footer and D for
        // regFimDoTexto. A band with no cab yields null.
        dtoImpressao.regCab = cabs.Where(x => x.CabBanda == "C").Select(x => x.CabTexto).FirstOrDefault();
        dtoImpressao.regRod = cabs.Where(x => x.CabBanda == "R").Select(x => x.CabTexto).FirstOrDefault();
        dtoImpressao.regFimDoTexto = cabs.Where(x => x.CabBanda == "D").Select(x => x.CabTexto).FirstOrDefault();
        // PplId comes from the first C-band cab and falls back to the default of its type when no
        // C-band cab exists.
        dtoImpressao.PplId = cabs.Where(x => x.CabBanda == "C").Select(x => x.CabPplId).FirstOrDefault();

        return dtoImpressao;
    }

    private async Task<string?> BuscarCabAsync(
        string osmAtend, string cabNome, string setorExec, string tipo, DateTime? dthrAlterCab)
    {
        // Returns the text for the band in tipo, or null when no cab matches. The hospital
        // fallback treats a null text as not found.
        return await _repository.BuscarCabTextoAsync(osmAtend, cabNome, setorExec, tipo);
    }

    public double CalculaFormula(string formula, double[] args)
    {
        // Evaluates the formula with the given arguments through FormulasPreCadastradas.
        return FormulasPreCadastradas.CalcularFormula(formula, args);
    }
}
