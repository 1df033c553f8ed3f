/*
 * Fills named fields in RTF report templates with values from patient, service-order, user,
 * prescription, anamnesis and descriptor-attribute records. Each Carrega method lists the
 * template's fields through RtfUtil, works out each field's value from repositories, INI settings
 * and the unit's local clock, and hands it to AjustaCampoRtf, which swaps the field's first
 * occurrence for a filled FORMTEXT field. A value of "X_X_X" leaves a field untouched for any
 * later pass over the same template. ProcessarCamposRTF instead applies a ready name-to-value
 * dictionary, removing empty fields before substituting the rest. Logos come from the session
 * sector or, failing that, a parent sector's company.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smart;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.DTO;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Application.Interfaces;
using Smart.Application.ServiceUtil;
using Smart.Application.UTIL;
using Smart.Domain.Entities;
using Smart.LaudoGen.Contracts;
using Smart.Util;
using SkiaSharp;

namespace Smart.LaudoGen.Core.Services;

/// <summary>
/// Serviço de processamento de placeholders RTF para geração de laudo.
/// </summary>
public class LaudoRtfPlaceholderService : ILaudoRtfPlaceholderService
{
    #region Constantes

    /// <summary>
    /// Caps how many parent sectors ObterEmpresaDoSetorAsync reads. A chain of sectors that points
    /// back on itself therefore stops after ten lookups instead of querying without end.
    /// </summary>
    private const int LimiteNiveisSetorSuperior = 10;

    /// <summary>
    /// Longest RG that FormatarRg will try to read as a number. Longer values are returned only
    /// trimmed, even when they hold nothing but digits.
    /// </summary>
    private const int TamanhoMaximoRg = 10;

    /// <summary>
    /// Raw field texts equal to one of these names are set aside by CarregaDadosPrestadorNoRtf and
    /// are not filled by it. The comparison is exact and case-sensitive against the whole field
    /// text, so a field whose raw text carries formatting around the name is not excluded.
    /// </summary>
    private static readonly string[] CamposPrestador = new[] { "ESPECIALIDADE_RQE", "ASSINATURA", "ASS_ELETRONICA", "QRCODE_ASS_DIGITAL_ITI", "CO_ASSINATURA", "MEDICO", "CRM", "CONSELHO", "CRM_UF", "CRM_COMPLETO", "UF_CRM", "MEDICO_CPF", "CPF_MEDICO", "TRAT_MEDICO", "MEDICO_TRAT",
        "LIBTEC_NOME_PROF", "LIBTEC_CONSELHO", "LIBTEC_NUM_CR", "LIBTEC_UF_CR" };

    #endregion

    #region Campos Privados

    /// <summary>
    /// Source of the unit's local date and time. Every "now" used in this class comes from
    /// ObterHoraUnidade rather than the machine clock: the queue period, the current date and hour
    /// fields, and the admission day count.
    /// </summary>
    private readonly FusoHorario _fusoHorario;
    /// <summary>
    /// Settings are read with GetIni(section, key, default). Several branches compare the result
    /// with the default they passed, such as "999" or "N", to choose a path.
    /// </summary>
    private readonly IIni _ini;
    private readonly IRtfRepository _rtfRepository;
    private readonly IFilaEsperaRepository _filaEsperaRepository;
    private readonly IPrestadorServicoRepository _prestadorServicoRepository;
    private readonly IDescritorRepository _descritorRepository;
    private readonly IRegistroClinicoRepository _registroClinicoRepository;
    private readonly IPacienteRepository _pacienteRepository;
    private readonly IProntuarioRepository _prontuarioRepository;
    private readonly ICidRepository _cidRepository;
    /// <summary>
    /// Supplies ClaimSmart. The logo lookup takes the session sector from it, and OBS_EXAM_PEND in
    /// CarregaDadosPrestadorNoRtf takes the OS series from it.
    /// </summary>
    private readonly IRequestContext _requestContext;

    #endregion

    #region Construtor

    /// <summary>
    /// Only stores the injected dependencies. No query runs until one of the public methods is
    /// called.
    /// </summary>
    public LaudoRtfPlaceholderService(
        IRtfRepository rtfRepository,
        IFilaEsperaRepository filaEsperaRepository,
        IPrestadorServicoRepository prestadorServicoRepository,
        IDescritorRepository descritorRepository,
        IRegistroClinicoRepository registroClinicoRepository,
        IPacienteRepository pacienteRepository,
        IProntuarioRepository prontuarioRepository,
        FusoHorario fusoHorario,
        IIni ini,
        ICidRepository cidRepository,
        IRequestContext requestContext)
    {
        _rtfRepository = rtfRepository;
        _filaEsperaRepository = filaEsperaRepository;
        _prestadorServicoRepository = prestadorServicoRepository;
        _descritorRepository = descritorRepository;
        _registroClinicoRepository = registroClinicoRepository;
        _fusoHorario = fusoHorario;
        _ini = ini;
        _pacienteRepository = pacienteRepository;
        _prontuarioRepository = prontuarioRepository;
        _cidRepository = cidRepository;
        _requestContext = requestContext;
    }

    #endregion

    #region Métodos Públicos - Carregamento de Dados

    /// <summary>
    /// Carrega dados do paciente no RTF
    /// </summary>
    public async Task<string> CarregaDadosPacienteNoRtf(string rtf, int pacReg)
    {
        // A missing patient aborts the method with a SmartWarningException before the template is
        // touched. Every field case below reads from this record.
        Pac? pac = await _rtfRepository.GetPac(pacReg);
        if (pac is null)
        {
            throw new SmartWarningException("Paciente não encontrado.");
        }

        // These lookups are shared by several fields, so they run once before the loop and each
        // field case only reads them. The admission number falls back to 0 when there is no
        // current admission (hsp null), and that 0 is what the location and admission-diagnosis
        // lookups receive.
        var pdc = await _rtfRepository.GetPdc(pacReg);
        var hsp = await _rtfRepository.GetHspInt(pacReg);
        var locacaoPaciente = await _pacienteRepository.GetLocacaoPaciente(pacReg, hsp?.HspNum ?? 0);
        var pdg = await _rtfRepository.GetPdg(pacReg, hsp?.HspNum ?? 0);
        string pdgRegistro = pdg;
        // The queue period starts as a zero-length window at the unit's current time and is
        // widened by DefinirPeriodoFila for "999". The resulting start and end bound both the
        // queue entry read here (fle) and the companion lookup made in ACOMPANHANTE.
        var dthrAtual = await _fusoHorario.ObterHoraUnidade();
        var dIni = dthrAtual;
        var dFim = dthrAtual;
        var fleDados = await _filaEsperaRepository.DefinirPeriodoFila("999", dIni, dFim);
        dIni = fleDados.dthrIni;
        dFim = fleDados.dthrFim;
        Fle? fle = await _rtfRepository.GetFle(pacReg, dIni, dFim);

        // Fields are filled one at a time in the order RtfUtil.BuscarCamposDocumento returns them.
        // Each pass reassigns rtf, so every later field is searched in the text as already
        // rewritten.
        var campos = RtfUtil.BuscarCamposDocumento(rtf);

        foreach (var caminho in campos)
        {
            var campo = RtfUtil.BuscaCampo(caminho);
            var valor = string.Empty;

            // Names shaped like an attribute reference, an '@' followed by digits, '#' and digits
            // as in "@12#03", are skipped and left as they are. Empty names are skipped the same
            // way.
            if (Regex.IsMatch(campo, @"^@\d+#\d+") || string.IsNullOrEmpty(campo))
                continue;

            switch (campo)
            {
                case "REGISTRO":
                    valor = pac.PacReg.ToString();
                    break;
                case "PACIENTE":
                case "NOME_DO_PACIENTE":
                    valor = pac.PacNome;
                    break;
                case "NOME_SOCIAL":
                    valor = pac.PacNomeSocial;
                    break;
                case "NOME_DA_MAE":
                    valor = pac.PacNomeMae;
                    break;
                case "ACOMPANHANTE":
                    var acp = await _rtfRepository.GetAcp(pacReg, dIni, dFim);
                    if (acp != null)
                        valor = acp.AcpNome;
                    else
                        valor = "";
                    break;
                case "PRONTUARIO":
                    // The record number depends on two settings. PNT_STRSOL = "S" takes the sector
                    // from SETOR_SOLIC; otherwise it comes from the unit setting. PRONT_UNIF = "S"
                    // forces the "999" path. A final sector of "999" uses
                    // ObterNumeroProntuarioStrAsync; any other value uses the per-sector NPP
                    // lookup. Example: PNT_STRSOL "N", UNIDADE "ABC", PRONT_UNIF "N", and "XYZ"
                    // returned for "ABC" end in ObterNumeroProntuarioNppAsync(PacReg, "XYZ").
                    var strPreenchido = await _ini.GetIni("ATENDE", "PNT_STRSOL", "N");
                    var unifPront = await _ini.GetIni("ATENDE", "PRONT_UNIF", "N");

                    string setor;

                    if (strPreenchido == "S")
                    {
                        setor = await _ini.GetIni("ATENDE", "SETOR_SOLIC", "999");
                    }
                    else
                    {
                        setor = await _ini.GetIni("SMART", "UNIDADE", "999");
                    }

                    if (setor != "999")
                    {
                        if (unifPront != "S")
                        {
                            var strProntic = await _prontuarioRepository
                                .BuscarStrProntStrCodAsync(setor);

                            // An empty result falls back to "999". A sector with no linked record
                            // sector therefore uses the same lookup as an unconfigured one.
                            setor = !string.IsNullOrEmpty(strProntic)  ? strProntic  : "999";
                        }
                        else
                        {
                            setor = "999";
                        }
                    }

                    if (setor == "999")
                    {
                        var strListaNum = await _prontuarioRepository
                            .ObterNumeroProntuarioStrAsync(pac.PacReg);

                        valor = strListaNum?.ToString() ?? "";
                    }
                    else
                    {
                        var strListaNum = await _prontuarioRepository
                            .ObterNumeroProntuarioNppAsync(
                                pac.PacReg,
                                setor);

                        valor = strListaNum?.ToString() ?? "";
                    }

                    break;

                case "DT_NASC":
                case "NASC":
                case "DATA_DE_NASCIMENTO":
                    // A missing birth date yields null. AjustaCampoRtf turns that null into an
                    // empty field.
                    valor = (pac.PacNasc == null) ? null : Convert.ToDateTime(pac.PacNasc).ToString("dd/MM/yyyy");
                    break;
                case "DT_REG":
                    valor = pac.PacDreg.ToString("dd/MM/yyyy");
                    break;
                case "CONVENIO":
                    Cnv? cnv = await _rtfRepository.GetCnv(pac.PacCnv);

                    if (cnv != null)
                        valor = cnv.CnvNome;
                    else
                        valor = "";
                    break;
                case "CONVENIO_EMPRESA":
                    // The agreement code is passed with the null-forgiving operator, which only
                    // affects the compiler. A null result prints an empty string.
                    var cnvEmp = await _rtfRepository.GetCnvEmp(pac.PacCnv!);

                    valor = cnvEmp ?? "";
                    break;
                case "OCUPACAO":
                    // OCUPACAO and PROFISSAO read different patient codes, PacProCodOcup and
                    // PacProCod, and ask for code 0 when the code is missing. No matching
                    // profession blanks the field.
                    Pro? ocupacao = await _rtfRepository.GetProfissao(pac.PacProCodOcup ?? 0);

                    if (ocupacao != null)
                        valor = ocupacao.ProNome;
                    else
                        valor = "";
                    break;
                case "PROFISSAO":
                    Pro? profissao = await _rtfRepository.GetProfissao(pac.PacProCod ?? 0);

                    if (profissao != null)
                        valor = profissao.ProNome;
                    else
                        valor = "";
                    break;
                case "ESTADO_CIVIL":
                    // The marital-status code is matched exactly and case-sensitively. Null or
                    // unknown codes blank the field.
                    switch (pac.PacEstCivil)
                    {
                        case "S":
                            valor = "Solteiro(a)";
                            break;
                        case "C":
                            valor = "Casado(a)";
                            break;
                        case "V":
                            valor = "Viúvo(a)";
                            break;

                        case "D":
                            valor = "Desquitado(a)";
                            break;
                        case "I":
                            valor = "Divorciado(a)";
                            break;
                        default:
                            valor = "";
                            break;
                    }

                    break;
                case "SEXO":
                    switch (pac.PacSexo)
                    {
                        case "M":
                            valor = "Masculino";
                            break;
                        case "F":
                            valor = "Feminino";
                            break;

                        default:
                            valor = "";
                            break;
                    }

                    break;
                case "ALTURA":
                    // Prints one to three decimals with the current culture's separator. For
                    // example, 1.7 prints as 1.7, 2 as 2.0, and 1.7532 as 1.753. A missing height
                    // blanks the field.
                    valor = pac.PacAlt == null ? "" : ((decimal)pac.PacAlt).ToString("##0.0##");

                    break;
                case "PESO":
                    valor = pac.PacPeso.ToString();
                    break;
                case "SUPERF_CORPO":
                    // Usando o nosso utilitário com a mesma fórmula Dubois & Dubois
                    var superficieCorporea = SuperficieCorporea.CalcularBSA(
                        Convert.ToDouble(pac.PacAlt),
                        Convert.ToDouble(pac.PacPeso),
                        "DUBO"
                    );
                    valor = superficieCorporea.ToString();
                    break;
                case "TITULAR":
                    valor = pac.PacTit != null ? pac.PacTit.ToString() : string.Empty;
                    break;
                case "GRUPO_SANGUINEO":
                    valor = pac.PacAborh;
                    break;
                case "RG":
                    // The null-forgiving operator only silences the compiler. FormatarRg itself
                    // returns "" for a null or blank RG.
                    valor = FormatarRg(pac.PacNumrg!);
                    break;
                case "RG_ORGAO":
                    // Issuing body and state are joined with no separator, so "SSP" and "SP" print
                    // "SSPSP". Either part missing simply drops out.
                    valor = $"{pac.PacNumrgOrg}{pac.PacNumrgUf}";
                    break;
                case "CPF":
                    // The digits of the CPF are read as a number and masked, so "12345678901" or
                    // "123.456.789-01" becomes "123.456.789-01"; a value without digits prints nothing.
                    valor = ulong.TryParse(Regex.Replace(pac.PacNumcpf ?? "", @"\D", ""), out ulong cpf) ? cpf.ToString("000\\.000\\.000\\-00") : "";
                    break;
                case "MATRICULA":
                    valor = $"{pac.PacMcnv}";
                    break;
                case "PLANO":
                    if (!string.IsNullOrEmpty(pac.PacPlnCod))
                        valor = $"{pac.PacPlnCod}";
                    else
                        valor = "";
                    break;
                case "FONE_COMERCIAL":
                    valor = $"{pac.PacFone2}";
                    break;
                case "RAMAL":
                    valor = $"{pac.PacRamal}";
                    break;
                case "IDADE":
                    // A missing birth date is replaced by 1900-01-01, so the field prints the age
                    // counted from that date rather than staying empty.
                    valor = Idade.CalcularIdade(pac.PacNasc ?? System.Convert.ToDateTime("1900-01-01")).ToString();
                    break;
                case "IDADE_EXTENSO":
                    // Unlike IDADE, a missing birth date is passed as DateTime.MinValue. What
                    // prints in that case is up to Idade.IdadePorExtensoComNumero.
                    valor = Idade.IdadePorExtensoComNumero(pac.PacNasc ?? DateTime.MinValue);
                    break;
                case "ENDERECO_NUM":
                    valor = $"{pac.PacEndNum}";
                    break;
                case "ENDERECO":
                    valor = $"{pac.PacEnd}";
                    break;
                case "COMPLEMENTO":
                    valor = $"{pac.PacComp}";
                    break;
                case "COMPLEMENTO_EXTRA":
                    valor = pac.PacCompExtra ?? "";
                    break;
                case "CIDADE":
                    // A city value that parses as an unsigned number is treated as a code and
                    // resolved to a name with GetCidadeNome. Any other non-empty text is printed
                    // as stored. An empty value leaves valor empty, which blanks the field.
                    if (!string.IsNullOrEmpty(pac.PacCid))
                    {
                        if (ulong.TryParse(pac.PacCid, out ulong cidadeCod))
                        {
                            valor = await _rtfRepository.GetCidadeNome(cidadeCod);
                        }
                        else
                        {
                            valor = pac.PacCid;
                        }
                    }
                    break;
                case "ESTADO":
                case "UF":
                    valor = pac.PacUf;
                    break;
                case "CEP":
                    // The digits are parsed to a number and padded back to eight, so "01310100"
                    // becomes 1310100 and prints "01310-100". A CEP holding a hyphen or any other
                    // non-digit makes Convert.ToUInt64 throw FormatException, which ends the whole
                    // method.
                    valor = string.IsNullOrWhiteSpace(pac.PacCep)  ? "" : $"{System.Convert.ToUInt64(pac.PacCep):00000\\-000}";
                    break;
                case "TELEFONE":
                    // A null phone prints a zero-filled placeholder mask instead of an empty
                    // field. An empty string still prints empty.
                    valor = $"{pac.PacFone ?? "(00) 0 0000-0000"}";
                    break;
                case "NOME_DO_PAI":
                    valor = pdc?.PdcNomePai ?? "";
                    break;
                case "COR":
                    valor = BuscaCorPessoa(pdc?.PdcCor);
                    break;
                case "RELIGIAO":
                    {
                        // A missing complementary record reads as religion "0". A stored value
                        // that is not numeric makes Convert.ToInt32 throw, which aborts the
                        // method.
                        var religiaoString = pdc?.PdcReligiao ?? "0";
                        int religiaoId = System.Convert.ToInt32(religiaoString);
                        valor = await _pacienteRepository.BuscarReligiao(religiaoId);
                    }
                    break;
                case "OBS_PACIENTE":
                    valor = pac.PacObs;
                    break;
                case "NATURALIDADE":
                    valor = pdc?.PdcNaturalidade ?? "";
                    break;
                case "GRAU_DE_INSTRUC":
                    valor = BuscarGrauInstrucao(pdc?.PdcGrauInstr);
                    break;
                case "CID_PAC":
                case "CID":
                case "CID_COD":
                case "CID_PAC_DESCR":
                case "CID_NOME":
                    {
                        // All five names share one CID query. When it finds a record, CID_PAC, CID
                        // and CID_COD print the patient's diagnosis code, while CID_NOME and
                        // CID_PAC_DESCR print the CID description. When it finds nothing, the
                        // field is blanked.
                        Cid? CidP = await _rtfRepository.GetCidP(pac.PacReg);
                        valor = "C.I.D";
                        if (CidP != null)
                        {
                            if (campo is "CID_PAC" or "CID" or "CID_COD")
                                valor = pac.PacDiagCid;
                            if (campo is "CID_NOME" or "CID_PAC_DESCR")
                                valor = CidP.CidNome;
                        }
                        else
                        {
                            valor = string.Empty;
                        }
                    }
                    break;
                // Uses the admission diagnosis code read before the loop (pdg). INTERN_CID_DESCR
                // resolves that same code to a name through the CID repository.
                case "INTERN_CID_COD":
                    valor = pdgRegistro ?? "";
                    break;
                case "INTERN_CID_DESCR":
                    valor = await _cidRepository.GetCidNome(pdgRegistro);
                    break;
                case "TRAT_NUMERO":
                    valor = hsp != null ? hsp.HspNum.ToString() : "";
                    break;
                case "DT_FILA_INICIO":
                    // Without a queue entry in the period, valor stays empty and the field is
                    // blanked. The arrival and end times print in the current culture's default
                    // DateTime format.
                    if (fle == null)
                        break;
                    valor = fle.FleDthrChegada.ToString();
                    break;
                case "DT_FILA_FIM":
                    if (fle == null)
                        break;
                    valor = fle.FleDthrFinal.ToString();
                    break;
                case "INTERN_ADMISSAO":
                case "INTERN_DIAS":
                    // Both names use the admission returned by GetHspNaoAberto. INTERN_ADMISSAO
                    // prints its start date. INTERN_DIAS counts whole days from that start to the
                    // unit's current time, so a start 10 days and 20 hours ago prints 10. With no
                    // such admission the field is blanked.
                    Hsp? hspNaoAberto = await _rtfRepository.GetHspNaoAberto(pac.PacReg);
                    if (hspNaoAberto != null)
                    {
                        if (campo == "INTERN_ADMISSAO")
                        {
                            valor = hspNaoAberto.HspDthre.ToString("dd/MM/yyyy");
                            // This break leaves the whole switch, not only the if, so the day
                            // count below is skipped for INTERN_ADMISSAO.
                            break;
                        }
                        var dthrServ = await _fusoHorario.ObterHoraUnidade();
                        int dias = (dthrServ - hspNaoAberto.HspDthre).Days;
                        valor = dias.ToString();
                    }
                    else
                        valor = "";
                    break;
                case "LOTACAO":
                    // Only patients with a PacLtaCod get a lookup; without one, valor stays empty
                    // and the field is blanked.
                    if (string.IsNullOrEmpty(pac.PacLtaCod))
                        break;
                    valor = await _rtfRepository.GetLocacaoPac(pac.PacReg);
                    break;
                case "INTERN_LEITO":
                    // locacaoPaciente is a nullable value read once before the loop. Without a
                    // location, both the bed and the unit fields are blanked.
                    if (locacaoPaciente.HasValue)
                        valor = locacaoPaciente.Value.Local.LocNome;
                    else
                        valor = "";
                    break;
                case "INTERN_UNIDADE":
                    if (locacaoPaciente.HasValue)
                        valor = locacaoPaciente.Value.Setor.StrNome;
                    else
                        valor = "";
                    break;
                case "MATR_EMPRESA":
                    valor = $"{pac.PacMatrEmp}";
                    break;
                case "PROCEDENCIA":
                    valor = pdc?.PdcProced ?? "";

                    break;
                case "VALID_DA_CARTEIRA":
                    // Both null and DateTime.MinValue count as having no validity date, and both
                    // blank the field.
                    if ((pac.PacDtValid == null) || (pac.PacDtValid == DateTime.MinValue)) { break; }
                    valor = pac?.PacDtValid?.ToString("dd/MM/yyyy");

                    break;
                case "OUTRO CONTATO":
                    valor = pdc?.PdcContato ?? "";
                    break;
                default:
                    // An unrecognized name gets the "X_X_X" marker. AjustaCampoRtf then returns
                    // the text unchanged, so the field stays exactly as in the template.
                    valor = "X_X_X";
                    break;
            }

            // Every value other than "X_X_X" is written into a filled form field named after
            // campo, including values that ended up empty.
            rtf = AjustaCampoRtf(rtf, caminho, campo, valor);
        }

        return rtf;
    }

    /// <summary>
    /// Carrega dados do prestador no RTF
    /// </summary>
    public async Task<string> CarregaDadosPrestadorNoRtf(string cabTexto, string usuario, int pacReg = 0, bool sign = false, string sHash = "", string sCdgChaveQrCode = "", int psvCodRegistro = 0)
    {
        // The session claim is read once here; only OBS_EXAM_PEND uses it, for the OS series.
        var servico = _requestContext.ClaimSmart;

        // Carrega os campos do documento
        var campos = RtfUtil.BuscarCamposDocumento(cabTexto);

        // Raw field texts that exactly equal an entry of CamposPrestador are collected so the list
        // below can exclude them. This method never fills them.
        var camposJaEncontrados = new HashSet<string>();

        foreach (var caminho in campos.Where(c => CamposPrestador.Contains(c)))
        {
            camposJaEncontrados.Add(caminho);
        }
        // dscCampos keeps the original order of the remaining field texts, including any repeats.
        var dscCampos = campos.Where(c => !camposJaEncontrados.Contains(c)).ToArray().ToList();
        foreach (var caminho in dscCampos)
        {
            var campo = RtfUtil.BuscaCampo(caminho);
            var valor = string.Empty;

            // Ignora campos inválidos
            if (campo == "" || Regex.IsMatch(campo, @"^@\d+#\d+"))
                continue;

            switch (campo)
            {
                case "USUARIO":
                    valor = usuario;
                    break;
                case "USUARIO_NOME":
                    var usr = await _prestadorServicoRepository.BuscarUsuarioPorLoginAsync(usuario);
                    valor = usr.UsrNome;
                    break;
                case "LOGOTIPO":
                    // When a logo is found, string.Replace swaps every occurrence of the raw field
                    // text for the picture, not just the first. The loop then moves on without
                    // calling AjustaCampoRtf.
                    var imgLog = await ObterLogoRtfAsync();
                    // Caso não encontre a imagem do logotipo, retorna o valor sem fazer nenhuma alteração no RTF para preencher o campo com um atributo oculto
                    if (string.IsNullOrEmpty(imgLog))
                        continue;
                    // Realiza a substituição direta pq nunca será X_X_X
                    var cabTxtFin = cabTexto?.Replace(caminho, imgLog);
                    cabTexto = cabTxtFin;
                    continue; // Segue para o próximo campo, sem passar pelo ajuste lá em baixo.
                case "DATA_ATUAL":
                case "LIVRE_DATA_ATUAL":
                    // Prints the unit's date with a two-digit year (dd/MM/yy). HORA_ATUAL below
                    // prints 24-hour HH:mm.
                    var dthr = await _fusoHorario.ObterHoraUnidade();
                    valor = dthr.ToString("dd/MM/yy");

                    break;

                case "HORA_ATUAL":
                case "LIVRE_HORA_ATUAL":
                    dthr = await _fusoHorario.ObterHoraUnidade();
                    valor = dthr.ToString("HH:mm");

                    break;

                case "DATA_ATUAL_CARTA":
                case "LIVRE_DATA_ATUAL_CARTA":
                    DateTime localDatetime = await _fusoHorario.ObterHoraUnidade();

                    // The letter city comes from configuration and is trimmed. A null or blank
                    // city leaves only the date, because FormatarDataCarta omits the prefix when
                    // the city is empty.
                    var cidade = await _rtfRepository.GetCfgCidadeCarta();
                    string cidadeFormatada = cidade?.Trim();

                    valor = FormatarDataCarta(cidadeFormatada, localDatetime.Date);
                    break;
                case "SETOR_REQUISITANTE":
                    // With the unit setting at its default "999", the company name from
                    // configuration is printed. Any other unit prints that sector's name. Both
                    // results are trimmed.
                    var unidadeDeOrigem = await _ini.GetIni("SMART", "UNIDADE", "999");
                    if (unidadeDeOrigem == "999")
                    {
                        valor = (await _rtfRepository.GetCfgEmpresa()).Trim();
                    }
                    else
                    {
                        valor = (await _rtfRepository.GetSetorNome(unidadeDeOrigem)).Trim();
                    }
                    break;
                case "OBS_EXAM_PEND":
                    // The message appears only when a positive pacReg is given and
                    // ContarExamesPendentesOs counts at least one pending exam. That call receives
                    // the session OS series and pacReg. Otherwise the field is blanked. The text
                    // comes from LAB/MSG_EXAM_P, with a built-in default.
                    bool isOsValido = (pacReg > 0);
                    if (isOsValido)
                    {
                        var exPendentes = await _rtfRepository.ContarExamesPendentesOs(servico!.Serie, pacReg);
                        isOsValido = exPendentes > 0;
                    }
                    if (isOsValido)
                        valor = await _ini.GetIni("LAB", "MSG_EXAM_P", "Demais exames em andamento.");
                    else
                        valor = "";
                    break;

                default:
                    // Names reaching this branch without a leading '@' end with valor "X_X_X" and
                    // stay as in the template. Names starting with "@digits#digits" were already
                    // skipped above, so the '@' branch only sees other '@' shapes.
                    if (campo.Contains("LIVRE_"))
                        valor = campo;
                    if (campo.Substring(0, 1) == "@")
                    {
                        (int descCod, int atrNum) = Descritor.GetDescAtr(campo);
                        if (!(descCod == 0 || atrNum == 0))
                        {
                            var atr = await _rtfRepository.GetAtr(descCod, atrNum);

                            if (atr != null)
                            {
                                // pattern captures the visible text inside a \fldrslt group that
                                // follows optional font, size, colour, up and down words.
                                // patternTxt captures the hex run after \txfielddata, which
                                // Texto.ConvertHexadecimalString turns into text.
                                var pattern = @"\\fldrslt\{(?:\\f\d+)?(?:\\fs\d+)?(?:\\cf\d+)?(?:\\up\d+)?(?:\\dn\d+)?\s*(.*?)\}";
                                var patternTxt = @"\\txfielddata\s+([0-9A-Fa-f]+)";

                                // For types C, F and V, the value is the \fldrslt text when the
                                // name also contains FORMTEXT. Failing that, it is the converted
                                // \txfielddata text, and failing that, the trimmed AtrForm. In
                                // this method both patterns are applied to the field name campo.
                                if (atr.AtrTipo == "C" || atr.AtrTipo == "F" || atr.AtrTipo == "V")
                                {
                                    var matchResult = Regex.Match(campo, pattern);
                                    var matchBinaryTxt = Regex.Match(campo, patternTxt);

                                    var resultado = string.Empty;

                                    if (matchResult.Success && campo.Contains("FORMTEXT"))
                                    {
                                        resultado = matchResult.Groups[1].Value;
                                        valor = resultado;
                                    }
                                    else if (matchBinaryTxt.Success)
                                    {
                                        resultado = Texto.ConvertHexadecimalString(matchBinaryTxt.Groups[1].Value);
                                        valor = resultado;
                                    }
                                    else
                                    {
                                        var TratarFormatoValor = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                        valor = TratarFormatoValor;
                                    }

                                    // A value equal to the attribute's own placeholder prints
                                    // "#######" instead. The placeholder is built as '{@', AtrDsc,
                                    // '#', a two-digit AtrNum, AtrTipo and '}'; AtrDsc 12, AtrNum
                                    // 3 and AtrTipo "C" give "{@12#03C}".
                                    if (valor == $"{{@{atr.AtrDsc.ToString()}#{atr.AtrNum.ToString("D2")}{atr.AtrTipo}}}")
                                        valor = "#######";
                                }
                                else if (atr.AtrTipo == "D")
                                {
                                    // For dates, a \txfielddata text wins over a \fldrslt text
                                    // when both match. The placeholder itself becomes "00/00/00".
                                    // A non-empty result then goes through RtfUtil.AplicarMascara
                                    // with the trimmed AtrForm. An empty result prints the trimmed
                                    // AtrForm instead.
                                    var matchResult = Regex.Match(campo, pattern);
                                    var matchBinaryTxt = Regex.Match(campo, patternTxt);

                                    var resultado = string.Empty;

                                    if (matchResult.Success)
                                    {
                                        resultado = matchResult.Groups[1].Value;
                                    }

                                    if (matchBinaryTxt.Success)
                                    {
                                        resultado = Texto.ConvertHexadecimalString(matchBinaryTxt.Groups[1].Value);
                                    }

                                    if (resultado == $"{{@{atr.AtrDsc.ToString()}#{atr.AtrNum.ToString("D2")}{atr.AtrTipo}}}")
                                        resultado = "00/00/00";
                                    if (!string.IsNullOrEmpty(resultado))
                                    {
                                        valor = resultado;
                                        var tratarFormatodata = atr.AtrForm == null ? "" : atr.AtrForm.Trim(); ;
                                        var resultadoMascara = RtfUtil.AplicarMascara(valor, tratarFormatodata);
                                        // When the mask yields null, continue moves to the next
                                        // field without calling AjustaCampoRtf, so this field
                                        // stays as in the template.
                                        if (resultadoMascara is null)
                                            continue;
                                        else
                                        {
                                            valor = resultadoMascara;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        var TratarFormatoValor = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                        valor = TratarFormatoValor;
                                        break;
                                    }
                                }
                                else if (atr.AtrForm == "CD")
                                {
                                    break;
                                }
                                else
                                {
                                    // Every remaining type prints the trimmed AtrForm, or an empty
                                    // string when AtrForm is null.
                                    var TratarFormatoValor = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                    valor = TratarFormatoValor; ;
                                }
                            }

                        }else
                            valor = "X_X_X";
                    }
                    else
                        valor = "X_X_X";
                    break;
            }

            // Each value replaces the first occurrence of its raw field text; "X_X_X" leaves the
            // document unchanged.
            cabTexto = AjustaCampoRtf(cabTexto, caminho, campo, valor);
        }

        // Após o processamento, preenche campos em branco que deveriam ter assinatura basicamente e passa um base de formatação para não ferir as regras de assinatura
        var padraoPreencherEmBranco = @"\{\\f\d+\\fs\d+\\cf\d+\\up\d+\\dn\d+\s+\\\}\\\{\}";

        if (Regex.IsMatch(cabTexto, padraoPreencherEmBranco))
        {
            cabTexto = Regex.Replace(cabTexto, padraoPreencherEmBranco, "");
        }

        padraoPreencherEmBranco = @"\{\\f\d+\\fs\d+\\cf\d+\\up\d+\\dn\d+\s+\\\}(\\\{)?\}";

        if (Regex.IsMatch(cabTexto, padraoPreencherEmBranco))
        {
            cabTexto = Regex.Replace(cabTexto, padraoPreencherEmBranco, "");
        }

        // Any remaining escaped '{' that is directly followed by a closing brace is reduced to a
        // plain '}', so "abc\{}" becomes "abc}".
        padraoPreencherEmBranco = @"\\\{\}";

        if (Regex.IsMatch(cabTexto, padraoPreencherEmBranco))
        {
            cabTexto = Regex.Replace(cabTexto, padraoPreencherEmBranco, @"}");
        }

        return cabTexto;
    }

    #endregion

    #region Métodos Privados - Helpers

    /// <summary>
    /// Obtém a fonte Arial, tentando algumas vezes até que a família retornada seja a esperada e contenha os glifos
    /// </summary>
    private static SKTypeface ResolverArialConfiavel(SKFontStyle style, string nomeEsperado = "Arial")
    {
        // Makes up to five attempts. Each attempt is accepted only if the returned family equals
        // nomeEsperado, ignoring case, and has a glyph for 'A'. A failed attempt disposes its
        // typeface and blocks the thread for 10, 20, 30, 40 and then 50 ms, up to 150 ms in total.
        for (int tentativa = 0; tentativa < 5; tentativa++)
        {
            var typeface = SKTypeface.FromFamilyName("Arial", style);
            if (typeface is not null && typeface.FamilyName.Equals(nomeEsperado, StringComparison.OrdinalIgnoreCase) && typeface.ContainsGlyph('A'))
                return typeface;

            typeface?.Dispose();
            Thread.Sleep(10 * (tentativa + 1));
        }

        // After the retries, one more lookup is returned without the family and glyph checks.
        // SKTypeface.Default is used only when that lookup returns null.
        return SKTypeface.FromFamilyName("Arial", style) ?? SKTypeface.Default;
    }

    /// <summary>
    /// Reduz o tamanho da fonte para que o texto caiba na largura máxima
    /// </summary>
    private static void AjustarTamanhoParaCaber(SKFont font, string texto, float larguraMaxima)
    {
        // Scales the size by the ratio of allowed width to measured width. Text measuring 300 at
        // size 30 with a limit of 200 becomes size 20. Text that already fits, or measures 0, is
        // left alone. The fit is exact only if width grows linearly with size.
        var larguraTexto = font.MeasureText(texto);
        if (larguraTexto > larguraMaxima && larguraTexto > 0f)
        {
            font.Size *= larguraMaxima / larguraTexto;
        }
    }

    /// <summary>
    /// Desenha o texto sobre fundo branco e devolve o bitmap recortado nas margens brancas
    /// </summary>
    private static SKBitmap RenderizarTextoIsolado(SKFont font, SKPaint paint, string texto)
    {
        // The canvas leaves a margin around the text: the height is twice the font size plus 60,
        // and the width is the measured text plus 120. Size 20 with text 100 wide gives a 220 x
        // 100 surface, with the baseline at y 50 and the text starting at x 60.
        var altura = (int)Math.Ceiling(font.Size * 2f) + 60;
        var largura = (int)Math.Ceiling(font.MeasureText(texto)) + 120;

        using var surface = SKSurface.Create(new SKImageInfo(largura, altura, SKColorType.Bgra8888));
        var canvas = surface.Canvas;
        canvas.Clear(SKColors.White);
        canvas.DrawText(texto, 60f, altura / 2f, SKTextAlign.Left, font, paint);
        canvas.Flush();

        using var imagem = surface.Snapshot();
        var bitmap = SKBitmap.FromImage(imagem);
        // The cropped bitmap may be the very object that was passed in. The uncropped bitmap is
        // disposed only when a different one came back. The caller owns the returned bitmap and
        // must dispose it.
        var recortado = Imagens.RecortarMargensBrancas(bitmap, 250);
        if (!ReferenceEquals(recortado, bitmap))
        {
            bitmap.Dispose();
        }

        return recortado;
    }

    /// <summary>
    /// Busca o grau de instrução
    /// </summary>
    private string BuscarGrauInstrucao(string pdcGrauInstr)
    {
        // Codes are matched exactly and case-sensitively. A null or unknown code prints an empty
        // string, which blanks the field.
        switch (pdcGrauInstr)
        {
            case "A":
                return "Analfabeto";
            case "P":
                return "1o. Grau Incompleto";
            case "1":
                return "1o. Grau Completo";
            case "S":
                return "2o. Grau Incompleto";
            case "2":
                return "2o. Grau Completo";
            case "T":
                return "Nível Superior Incompleto";
            case "3":
                return "Nível Superior Completo";
            case "G":
                return "Pós-Graduação";
            case "M":
                return "Mestrado";
            case "D":
                return "Doutorado";
            default:
                return "";
        }
    }

    /// <summary>
    /// Busca a cor da pessoa
    /// </summary>
    private string BuscaCorPessoa(string pdcCor)
    {
        // Colour codes are matched exactly and case-sensitively. A null code, including one from a
        // missing complementary record, prints an empty string.
        switch (pdcCor)
        {
            case "B":
                return "Branca";
            case "M":
                return "Morena";
            case "N":
                return "Negra";
            case "A":
                return "Amarela";
            case "P":
                return "Parda";
            case "T":
                return "Mestiça";
            case "I":
                return "Indígena";
            default:
                return "";
        }
    }

    /// <summary>
    /// Lê o logotipo do setor da sessão e converte os bytes para o formato RTF.
    /// Quando a imagem do setor está vazia, sobe a cadeia de setores superiores até achar a empresa vinculada
    /// e usa o logo da empresa, limitando em <see cref="LimiteNiveisSetorSuperior"/> níveis.
    /// Retorna null se o setor não estiver configurado, nenhum logo — setor nem empresa superior — for encontrado, ou os
    /// bytes não decodificarem como imagem.
    /// </summary>
    private async Task<string?> ObterLogoRtfAsync()
    {
        try
        {
            // Without a session sector, nothing is queried. The sector's image is tried first. If
            // the sector row exists but its image is missing or will not decode, the image of the
            // company found by climbing parent sectors is used. Any exception in the chain returns
            // null, so callers treat a failure like a missing logo.
            var codigoSetor = _requestContext.ClaimSmart?.Setor?.Trim();

            if (string.IsNullOrEmpty(codigoSetor))
                return null;

            var logotipoSetor = await _rtfRepository.GetLogotipoSetor(codigoSetor!);

            if (EhImagemValida(logotipoSetor?.ImgImagem))
                return Imagens.MontarPictRtfLogotipo(logotipoSetor!.ImgImagem!);

            // Reaching here without a sector row means there is no parent code to start the climb
            // from.
            if (logotipoSetor is null)
                return null;

            // Caso não encontre logo do setor, sobe um nível procurando pela empresa superior na hierarquia
            var empresaCodigo = await ObterEmpresaDoSetorAsync(logotipoSetor);

            if (empresaCodigo is null)
                return null;

            var bytesCabecalho = await _rtfRepository.GetImagemLogotipoEmpresa(empresaCodigo.GetValueOrDefault());

            return EhImagemValida(bytesCabecalho) ? Imagens.MontarPictRtfLogotipo(bytesCabecalho!) : null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Sobe a cadeia de setores superiores do setor informado até encontrar o primeiro que tenha empresa vinculada (STR_EMP_COD).
    /// Limita em <see cref="LimiteNiveisSetorSuperior"/> níveis para evitar loop infinito.
    /// </summary>
    private async Task<int?> ObterEmpresaDoSetorAsync(DtoRtfLogotipoSetor setor)
    {
        // The sector's own company counts first. The loop climbs only while no company is found, a
        // parent code exists and fewer than ten levels were read. Example: a sector with no
        // company whose parent has none and whose grandparent has company 5 returns 5 after two
        // lookups. A parent that is not found ends the climb with whatever was found so far.
        var empCod = setor.StrEmpCod;
        var setorAtual = setor.StrStrCod?.Trim();
        var niveis = 0;
        while (empCod is null && !string.IsNullOrEmpty(setorAtual) && niveis < LimiteNiveisSetorSuperior)
        {
            var pai = await _rtfRepository.GetSetorEmpresa(setorAtual!);

            if (pai is null)
                break;

            empCod = pai.StrEmpCod;
            setorAtual = pai.StrStrCod?.Trim();
            niveis++;
        }

        return empCod;
    }

    /// <summary>
    /// Validação leve de imagem — tenta decodificar com SkiaSharp e descarta o bitmap. Usada para impedir que bytes inválidos virem um RTF quebrado.
    /// </summary>
    private static bool EhImagemValida(byte[]? bytes)
    {
        // Null or empty arrays fail without decoding. A successful decode is the whole test, and
        // the decoded bitmap is disposed right away.
        if (bytes is null || bytes.Length <= 0) return false;
        try
        {
            using var bitmap = SkiaSharp.SKBitmap.Decode(bytes);

            return bitmap is not null;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Carrega dados genéricos no RTF
    /// </summary>
    public async Task<string> CarregaDadosGenericosNoRtf(string cabTexto, string usuario, Rcl? registroClinico = null)
    {
        // Without a clinical record, the OS series and number are 0, which makes OBS_EXAM_PEND
        // blank its field without querying.
        short serie = registroClinico?.RclOsmSerie ?? 0;
        int numero = registroClinico?.RclOsm ?? 0;

        // Carrega os campos do documento
        var campos = RtfUtil.BuscarCamposDocumento(cabTexto);

        foreach (var item in campos)
        {
            var campo = RtfUtil.BuscaCampo(item);
            var valor = "";

            // Ignora campos inválidos
            if (campo == "" || Regex.IsMatch(campo, @"^@\d+#\d+"))
                continue;

            switch (campo)
            {
                case "USUARIO":
                    valor = usuario;
                    break;
                case "USUARIO_NOME":
                    var usr = await _prestadorServicoRepository.BuscarUsuarioPorLoginAsync(usuario);
                    valor = usr.UsrNome;
                    break;
                case "USUARIO_LIBERA":
                case "USUARIO_LIBERA_CONSELHO":
                case "USUARIO_LIBERA_CRM":
                    // The list is declared inside this case, so each of these three fields in the
                    // document queries the releasing users again. USUARIO_LIBERA_CRM falls into
                    // the last arm and prints each user's CRM.
                    List<DtoRtfUsuarioLibera>? ltUsuariosLibera = null;
                    if (ltUsuariosLibera is null)
                        ltUsuariosLibera = await ObterUsuariosLiberaAsync(registroClinico);
                    valor = campo switch
                    {
                        "USUARIO_LIBERA" => JuntarUsuariosLibera(ltUsuariosLibera, (u) => u.PsvNome),
                        "USUARIO_LIBERA_CONSELHO" => JuntarUsuariosLibera(ltUsuariosLibera, (u) => u.PsvConselho),
                        _ => JuntarUsuariosLibera(ltUsuariosLibera, (u) => u.PsvCrm?.ToString()),
                    };
                    // An empty join becomes "X_X_X", so the field is left as in the template
                    // rather than blanked.
                    if (valor.Length == 0)
                        valor = "X_X_X";
                    break;
                case "LOGOTIPO":
                    // Unlike CarregaDadosPrestadorNoRtf, a missing logo breaks out with an empty
                    // value, so AjustaCampoRtf blanks the field instead of leaving it.
                    var imgLog = await ObterLogoRtfAsync();
                    // Caso não encontre a imagem do logotipo, o campo é ajustado com valor vazio
                    if (string.IsNullOrEmpty(imgLog))
                        break;
                    // Realiza a substituição direta pq nunca será X_X_X
                    var cabTxtFin = cabTexto?.Replace(item, imgLog);
                    cabTexto = cabTxtFin;
                    continue; // Segue para o próximo campo, sem passar pelo ajuste lá em baixo.
                case "DATA_ATUAL":
                case "LIVRE_DATA_ATUAL":
                // HOJE is one more alias for the unit date with a two-digit year.
                case "HOJE":
                    var dthrAtual = await _fusoHorario.ObterHoraUnidade();
                    valor = dthrAtual.ToString("dd/MM/yy");

                    break;

                case "HORA_ATUAL":
                case "LIVRE_HORA_ATUAL":
                    dthrAtual = await _fusoHorario.ObterHoraUnidade();
                    valor = dthrAtual.ToString("HH:mm");

                    break;

                case "DATA_ATUAL_CARTA":
                case "LIVRE_DATA_ATUAL_CARTA":
                    DateTime localDatetime = await _fusoHorario.ObterHoraUnidade();

                    var cidade = await _rtfRepository.GetCfgCidadeCarta();
                    string cidadeFormatada = cidade?.Trim();

                    valor = FormatarDataCarta(cidadeFormatada, localDatetime.Date);
                    break;
                // With the unit setting at its default "999", the company name from configuration
                // is printed. Otherwise the unit's sector name is printed, trimmed in both cases.
                case "UNIDADE":
                    var unidadeDeOrigem = await _ini.GetIni("SMART", "UNIDADE", "999");
                    if (unidadeDeOrigem == "999")
                    {
                        valor = (await _rtfRepository.GetCfgEmpresa()).Trim();
                    }
                    else
                    {
                        valor = (await _rtfRepository.GetSetorNome(unidadeDeOrigem)).Trim();
                    }
                    break;
                case "OBS_EXAM_PEND":
                    // Checks pending exams for the clinical record's own OS series and number.
                    // Without a positive number the field is blanked without querying.
                    bool isOsValido = (numero > 0);
                    if (isOsValido)
                    {
                        var exPendentes = await _rtfRepository.ContarExamesPendentesOs(serie, numero);
                        isOsValido = exPendentes > 0;
                    }
                    if (isOsValido)
                        valor = await _ini.GetIni("LAB", "MSG_EXAM_P", "Demais exames em andamento.");
                    else
                        valor = "";
                    break;

                default:
                    if (campo.Contains("LIVRE_"))
                        valor = campo;
                    // Names without a leading '@' get "X_X_X" and stay as in the template. An '@'
                    // name whose descriptor code or attribute number is zero or negative keeps an
                    // empty valor, unless it contains "LIVRE_", and is blanked.
                    if (campo.Substring(0, 1) == "@")
                    {
                        (int descCod, int atrNum) = Descritor.GetDescAtr(campo);
                        if (!(descCod <= 0 || atrNum <= 0))
                        {
                            var atr = await _rtfRepository.GetAtr(descCod, atrNum);

                            if (atr != null)
                            {
                                var pattern = @"\\fldrslt\{(?:\\f\d+)?(?:\\fs\d+)?(?:\\cf\d+)?(?:\\up\d+)?(?:\\dn\d+)?\s*(.*?)\}";
                                var patternTxt = @"\\txfielddata\s+([0-9A-Fa-f]+)";

                                // Here both patterns are applied to the raw field text item. The
                                // content the field currently shows in the template, in \fldrslt
                                // or \txfielddata, is therefore what gets reused.
                                if (atr.AtrTipo == "C" || atr.AtrTipo == "F" || atr.AtrTipo == "V")
                                {
                                    var matchResult = Regex.Match(item, pattern);
                                    var matchBinaryTxt = Regex.Match(item, patternTxt);

                                    var resultado = string.Empty;

                                    if (matchResult.Success && item.Contains("FORMTEXT"))
                                    {
                                        resultado = matchResult.Groups[1].Value;
                                        valor = resultado;
                                    }
                                    else if (matchBinaryTxt.Success)
                                    {
                                        resultado = Texto.ConvertHexadecimalString(matchBinaryTxt.Groups[1].Value);
                                        valor = resultado;
                                    }
                                    else
                                    {
                                        var TratarFormatoValor = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                        valor = TratarFormatoValor;
                                    }

                                    if (valor == $"{{@{atr.AtrDsc.ToString()}#{atr.AtrNum.ToString("D2")}{atr.AtrTipo}}}")
                                        valor = "#######";
                                }
                                else if (atr.AtrTipo == "D")
                                {
                                    var matchResult = Regex.Match(item, pattern);
                                    var matchBinaryTxt = Regex.Match(item, patternTxt);

                                    var resultado = string.Empty;

                                    if (matchResult.Success)
                                    {
                                        resultado = matchResult.Groups[1].Value;
                                    }

                                    if (matchBinaryTxt.Success)
                                    {
                                        resultado = Texto.ConvertHexadecimalString(matchBinaryTxt.Groups[1].Value);
                                    }

                                    if (resultado == $"{{@{atr.AtrDsc.ToString()}#{atr.AtrNum.ToString("D2")}{atr.AtrTipo}}}")
                                        resultado = "00/00/00";
                                    if (!string.IsNullOrEmpty(resultado))
                                    {
                                        valor = resultado;
                                        var tratarFormatodata = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                        var resultadoMascara = RtfUtil.AplicarMascara(valor, tratarFormatodata);
                                        // A null mask result breaks with the unmasked date as
                                        // valor, so the raw text is written.
                                        // CarregaDadosPrestadorNoRtf instead leaves such a field
                                        // untouched.
                                        if (resultadoMascara is null)
                                            break;
                                        else
                                        {
                                            valor = resultadoMascara;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        var TratarFormatoValor = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                        valor = TratarFormatoValor;
                                        break;
                                    }
                                }
                                else if (atr.AtrForm == "CD")
                                {
                                    break;
                                }
                                else
                                {
                                    var TratarFormatoValor = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                    valor = TratarFormatoValor; ;
                                }
                            }

                        }
                    }
                    else
                        valor = "X_X_X";
                    break;
            }

            cabTexto = AjustaCampoRtf(cabTexto, item, campo, valor);
        }

        // The same three clean-up passes run here as at the end of CarregaDadosPrestadorNoRtf, on
        // the header after all fields were filled.
        var padraoPreencherEmBranco = @"\{\\f\d+\\fs\d+\\cf\d+\\up\d+\\dn\d+\s+\\\}\\\{\}";

        if (Regex.IsMatch(cabTexto, padraoPreencherEmBranco))
        {
            cabTexto = Regex.Replace(cabTexto, padraoPreencherEmBranco, "");
        }

        padraoPreencherEmBranco = @"\{\\f\d+\\fs\d+\\cf\d+\\up\d+\\dn\d+\s+\\\}(\\\{)?\}";

        if (Regex.IsMatch(cabTexto, padraoPreencherEmBranco))
        {
            cabTexto = Regex.Replace(cabTexto, padraoPreencherEmBranco, "");
        }

        padraoPreencherEmBranco = @"\\\{\}";

        if (Regex.IsMatch(cabTexto, padraoPreencherEmBranco))
        {
            cabTexto = Regex.Replace(cabTexto, padraoPreencherEmBranco, @"}");
        }

        return cabTexto;
    }

    /// <summary>
    /// registroClinico is read through ?. everywhere, so a null record behaves like one with a zero
    /// series, number, SMM and patient and null dates. Only recognized names are rewritten; any
    /// other name stays as it was.
    /// </summary>
    public async Task<string> CarregaDadosOsNoRtf(string rtf, Rcl registroClinico, Smk? servico = null)
    {
        // An empty template returns at once, before any query. Every value is resolved before the
        // loop and the loop only hands values out, so the number of queries does not depend on how
        // many fields the template has.
        if (string.IsNullOrEmpty(rtf))
            return rtf;

        short serie = registroClinico?.RclOsmSerie ?? 0;
        int numero = registroClinico?.RclOsm ?? 0;
        int smmNum = registroClinico?.RclSmm ?? 0;
        int pacReg = registroClinico?.RclPac ?? 0;

        DateTime? dthr = registroClinico?.RclDthr;
        DateTime? dtCol = registroClinico?.RclDtColeta;

        string? smkNome = servico?.SmkNome;

        Osm? osm = null;

        // The OS is read only when both the series and the number are positive. Without it, the
        // requester, sector name, service type and collection time print empty, while the
        // agreement can still come from the SMM or the patient.
        if (serie > 0 && numero > 0)
        {
            osm = await _rtfRepository.GetOsm(serie, numero);
        }

        Psv? psvRequisitante = null;
        string setorOrigemNome = "";
        string tpAtend = "";
        string dtHrOrigem = "";

        if (osm is not null)
        {
            // Busca o médico requisitante pelo código
            psvRequisitante = osm.OsmMreq > 0
                ? await _rtfRepository.GetPsv(osm.OsmMreq)
                : null;
            // Busca o nome do setor requisitante pela sigla
            setorOrigemNome = await _rtfRepository.GetSetorNome(osm.OsmStr);

            // Formata o tipo de atendimento
            tpAtend = FormatarTipoAtendimentoOs(osm.OsmAtend);

            // Usa a data da coleta como origem, ou a data de coleta do registro se não houver coleta
            DateTime? maxSmmColeta = await _rtfRepository.GetMaxSmmDthrColeta(serie, numero);
            // The latest SMM collection time of the OS wins. The record's own collection date is
            // only the fallback, and with neither, DT_COLETA prints empty.
            if (maxSmmColeta is not null)
            {
                dtHrOrigem = maxSmmColeta.Value.ToString("dd/MM/yyyy HH:mm");
            }
            else
            {
                if (dtCol is not null) dtHrOrigem = dtCol.Value.ToString("dd/MM/yyyy HH:mm");
            }
        }

        var convenioNome = await ObterConvenioOsAsync(osm, serie, numero, smmNum, pacReg);

        // An OS date equal to default(DateTime) counts as unset, so the clinical record's date is
        // used, as it is when there is no OS at all.
        var dataOs = osm is not null
            ? ((osm.OsmDthr == default(DateTime)) ? dthr : osm.OsmDthr)
            : dthr;

        // Title and name are joined with a space and trimmed, so a missing title leaves no leading
        // space.
        var medicoSolicitante = psvRequisitante is not null
            ? $"{psvRequisitante.PsvTrat} {psvRequisitante.PsvNome}".Trim()
            : "";

        // Carrega os campos do documento
        var campos = RtfUtil.BuscarCamposDocumento(rtf);

        foreach (var caminho in campos)
        {
            var campo = RtfUtil.BuscaCampo(caminho);

            if (string.IsNullOrEmpty(campo))
                continue;

            string valor;

            // Names are compared in upper case, so "exame" and "EXAME" fill alike. The name
            // written into the new field keeps its original case.
            switch (campo.ToUpper())
            {
                case "EXAME":
                    valor = smkNome ?? "";
                    break;
                case "OS_NUM":
                case "NUMERO_DA_OS":
                case "OS_SERIE":
                case "SERIE_DA_OS":
                    // The four names share one case. OS_NUM and NUMERO_DA_OS print the number, the
                    // two series names print the series, and a value of 0 prints empty.
                    valor = campo.ToUpper() == "OS_NUM" || campo.ToUpper() == "NUMERO_DA_OS"
                        ? (numero > 0 ? numero.ToString() : "")
                        : (serie > 0 ? serie.ToString() : "");
                    break;
                case "SETOR_REQUISITANTE":
                    valor = setorOrigemNome;
                    break;
                case "MEDICO_REQUISITANTE":
                case "SOLICITANTE":
                    valor = medicoSolicitante;
                    break;
                case "MEDICO_REQUISITANTE_CRM":
                    valor = psvRequisitante?.PsvCrm?.ToString() ?? "";
                    break;
                case "CONVENIO_DA_OS":
                    valor = convenioNome;
                    break;
                case "DT_COLETA":
                    valor = dtHrOrigem;
                    break;
                case "TIPO_DE_ATENDIMENTO":
                    valor = tpAtend;
                    break;
                case "DATA_DO_LAUDO":
                    valor = dthr?.ToString("dd/MM/yyyy") ?? "";
                    break;
                case "HORA_DO_LAUDO":
                    valor = dthr?.ToString("HH:mm") ?? "";
                    break;
                case "GUIA_DA_OS":
                    valor = osm?.OsmCtleCnv ?? "";
                    break;
                case "OBS_OS":
                    valor = osm?.OsmObs ?? "";
                    break;
                case "CID_OS":
                    valor = osm?.OsmCidCod ?? "";
                    break;
                case "DATA_ATEND":
                    valor = dataOs?.ToString("dd/MM/yyyy") ?? "";
                    break;
                case "HORA_ATEND":
                    valor = dataOs?.ToString("HH:mm") ?? "";
                    break;
                default:
                    // Unknown names skip AjustaCampoRtf entirely and stay as in the template.
                    continue;
            }

            rtf = AjustaCampoRtf(rtf, caminho, campo, valor);
        }

        return rtf;
    }

    /// <summary>Traduz o código de tipo de atendimento da OS ({@c OsmAtend}) para o nome
    /// usado no campo {@c TIPO_DE_ATENDIMENTO} do RTF.</summary>
    private static string FormatarTipoAtendimentoOs(string? osmAtend) => osmAtend?.Trim().ToUpper() switch
    {
        "ASS" => "Assistencial",
        "MOC" => "Medicina Ocupacional",
        "EME" => "Emergência",
        "CRG" => "Cirurgia",
        "INT" => "Internamento",
        "PER" => "Periódico",
        "ADM" => "Admissional",
        "DEM" => "Demissional",
        "TAM" => "Tratamento Ambulatorial",
        "RTB" => "Retorno ao Trabalho",
        "ACT" => "Acidente de Trabalho",
        _ => osmAtend ?? ""
    };

    /// <summary>
    /// Carrega o resultado do DCE no RTF
    /// </summary>
    public async Task<string> CarregaDceRtf(
        string cabTexto,
        int pacReg,
        string? smkTipo,
        string? smkCod,
        DateTime? registroDthr,
        int hspNum)
    {
        // Only raw fields containing "DCE-" are considered. The digits after the first "DCE-"
        // select the entry, so a field holding "DCE-42" calls ObterDce(42, …) and is rewritten as
        // a field named "42", not "DCE-42". A digit run too long for int makes int.Parse throw
        // OverflowException.
        var campos = RtfUtil.BuscarCamposDocumento(cabTexto);

        foreach (var item in campos)
        {
            if (!item.Contains("DCE-"))
                continue;

            var regex = new Regex(@"DCE-(\d+)");
            var match = regex.Match(item);

            if (match.Success)
            {
                var result = await _descritorRepository.ObterDce(int.Parse(match.Groups[1].Value), pacReg, smkTipo, smkCod, registroDthr, hspNum);
                cabTexto = AjustaCampoRtf(cabTexto, item, match.Groups[1].Value, result);
            }
        }

        return cabTexto;
    }

    /// <summary>
    /// Busca o texto do descritor
    /// </summary>
    public async Task<string> BuscarDescritorTexto(int dscCod, DateTime? dtAlter = null)
    {
        // Any failure is rethrown as InvalidDataException. It names the descriptor code and
        // carries only the original message.
        try
        {
            return await _descritorRepository.ObterTextoDescritor(dscCod, dtAlter);
        }
        catch (Exception ex)
        {
            throw new InvalidDataException($"Erro ao buscar texto do descritor {dscCod}: {ex.Message}");
        }
    }

    /// <summary>
    /// Busca o resultado do atributo
    /// </summary>
    public async Task<string> BuscarResultadoAtributo(
        int dscCod,
        int atrNum,
        string atrTipo,
        string rclTxt,
        int rclPac,
        string? rclTpcod,
        string? rclCod,
        DateTime rclDthr)
    {
        try
        {
            // An empty result returns "@". V and F values go through
            // ValorEmMilesimos.ParaUnidadeReal, and every other type returns the stored text as it
            // is. Errors are rethrown as InvalidDataException naming the attribute as code#number
            // followed by the type.
            var resultado = await _registroClinicoRepository.BuscarResultadoAtributoAsync(dscCod, atrNum, rclPac, rclTpcod, rclCod, rclDthr);
            if (string.IsNullOrEmpty(resultado))
                return "@";

            if (atrTipo == "Q" && string.IsNullOrEmpty(resultado))
                return "X_X_X";

            if (atrTipo == "V" || atrTipo == "F")
                return ValorEmMilesimos.ParaUnidadeReal(resultado);

            return resultado;
        }
        catch (Exception ex)
        {
            throw new InvalidDataException($"Erro ao buscar resultado do atributo {dscCod}#{atrNum}{atrTipo}: {ex.Message}");
        }
    }

    /// <summary>
    /// Processa os campos do RTF com base nos valores
    /// </summary>
    public string ProcessarCamposRTF(string rtf, Dictionary<string, string> valores, string? smkLd = "")
    {
        // A null or empty template, or a null or empty dictionary, returns rtf unchanged.
        if (string.IsNullOrEmpty(rtf) || valores == null || valores.Count == 0)
            return rtf;

        var resultado = rtf;

        // Keys are ordered by where they first appear in the template, last first, matching
        // case-insensitively. Keys not present get -1 and go to the end. With "A" at position 50
        // and "B" at 10, "A" is handled before "B".
        var campos = valores.Keys.OrderByDescending(c => rtf.IndexOf(c, StringComparison.OrdinalIgnoreCase)).ToList();

        // After the loop, indiceClassificacao holds the index of the last key added to
        // camposComValorRemovido, which is its Count minus 1. It stays -1 when no key was added.
        int indiceClassificacao = -1; // Armazena o índice do último campo com valor removido.
        var camposComValorRemovido = new List<string>();
        for (int indiceCampoAtual = 0; indiceCampoAtual < campos.Count; indiceCampoAtual++)
        {
            if (!valores.TryGetValue(campos[indiceCampoAtual], out var valorCampo))
                continue;
            if (!DeveRemoverCampo(valorCampo))
                continue;
            
            indiceClassificacao = camposComValorRemovido.Count;
            camposComValorRemovido.Add(campos[indiceCampoAtual]);
        }
        // Removal runs before substitution, and only when at least one value counts as empty for
        // RtfUtil.EhValorAtributoVazio. Block removal receives the whole dictionary; input-field
        // removal receives only the empty keys, the last index and smkLd.
        if (camposComValorRemovido.Count > 0)
        {
            // Remove os blocos opcionais com campos vazios e, em seguida, os campos cujo valor foi removido
            resultado = RtfUtil.RemoverBlocosOpcionaisComCamposVazios(resultado, valores);
            resultado = RtfUtil.RemoverInputFields(resultado, camposComValorRemovido, indiceClassificacao, smkLd);
        }

        // The second pass substitutes only values that are not empty by the same test, in the same
        // position order as above.
        for (int indice = 0; indice < campos.Count; indice++)
        {
            var campo = campos[indice];

            if (!valores.TryGetValue(campo, out var valorCampo))
                continue;
            if (DeveRemoverCampo(valorCampo))
                continue;
            resultado = RtfUtil.SubstituirValor(resultado, campo, valorCampo);
        }
        return resultado;
    }

    private static bool DeveRemoverCampo(string? valor) // Atalho para o RtfUtil.EhValorAtributoVazio
    {
        return RtfUtil.EhValorAtributoVazio(valor);
    }

    /// <summary>
    /// Trata o formato do valor
    /// </summary>
    public string TratarFormatoValor(string valor, string formato)
    {
        // A null or empty value returns the value, or "" when it is null. An empty format returns
        // the value unformatted.
        if (string.IsNullOrEmpty(valor) || string.IsNullOrEmpty(formato))
            return valor ?? "";

        bool negativo = false;

        // Every '?' is removed and remembered, and one '?' is put back at the front after
        // formatting. For example, "?12S3" with format "0S0" gives "?12 ± 3".
        if (valor.Contains("?"))
        {
            valor = valor.Replace("?", "");
            negativo = true;
        }

        // Only the first "[S]", in any letter case, is cut out, and this happens before the S
        // search below. "5[S]" therefore becomes "5" and does not split on that bracketed S.
        if (valor.ToUpper().Contains("[S]"))
        {
            int index = valor.ToUpper().IndexOf("[S]");
            valor = valor.Remove(index, 3);
        }

        // A format with an 'E' after its first character selects the exponent form. The value must
        // also hold an 'E' after its first character, and both halves must parse as decimals in
        // the current culture; otherwise the value stays as it is. "15E3" with format "0E0"
        // becomes "15 x 103", with the exponent written right after "10".
        int indFormatoExp = formato.ToUpper().IndexOf("E");
        if (indFormatoExp > 0)
        {
            int indValorExp = valor.ToUpper().IndexOf("E");
            if (indValorExp > 0)
            {
                var formatoParcial1 = formato.Substring(0, indFormatoExp);
                var formatoParcial2 = formato.Substring(indFormatoExp + 1);

                var valorParcial1 = valor.Substring(0, indValorExp);
                var valorParcial2 = valor.Substring(indValorExp + 1);

                if (decimal.TryParse(valorParcial1, out var parcial1Convertido) && decimal.TryParse(valorParcial2, out var parcial2Convertido))
                {
                    valor = parcial1Convertido.ToString(formatoParcial1) + " x 10" + parcial2Convertido.ToString(formatoParcial2);
                }
            }
        }
        else
        {
            // The ± form is tried only when the format has no 'E' after its first character. The
            // split follows the same rules as the exponent form: "12S3" with format "0S0" becomes
            // "12 ± 3".
            int indFormatoMais = formato.ToUpper().IndexOf("S");
            if (indFormatoMais > 0)
            {
                int indValorMais = valor.ToUpper().IndexOf("S");
                if (indValorMais > 0)
                {
                    var formatoParcial1 = formato.Substring(0, indFormatoMais);
                    var formatoParcial2 = formato.Substring(indFormatoMais + 1);

                    var valorParcial1 = valor.Substring(0, indValorMais);
                    var valorParcial2 = valor.Substring(indValorMais + 1);

                    if (decimal.TryParse(valorParcial1, out var parcial1Convertido) && decimal.TryParse(valorParcial2, out var parcial2Convertido))
                    {
                        valor = parcial1Convertido.ToString(formatoParcial1) + " ± " + parcial2Convertido.ToString(formatoParcial2);
                    }
                }
            }
        }

        if (negativo)
        {
            valor = "?" + valor;
        }

        return valor;
    }

    /// <summary>Obtém o convênio da OS seguindo a precedência:
    /// 1) OsmCmlConvNome (títulos da composição da OS);
    /// 2) SmmCnvCod do SMM quando há SmmCthNum vinculado (cirurgia);
    /// 3) OsmCnv e, por fim, o convênio cadastral do paciente (PAC_CNV).</summary>
    private async Task<string> ObterConvenioOsAsync(Osm? osm, short serie, int numero, int smmNum, int pacReg)
    {
        // An OS composition name wins outright. Otherwise the OS code is used, unless the SMM has
        // SmmCthNum above 0 and a code of its own. For example, OsmCnv "10" with SmmCthNum 3 and
        // SmmCnvCod "20" prints agreement "20"'s name, while SmmCthNum 0 prints that of "10".
        // GetSmm runs even without an OS. An unknown code prints "".
        string cmlNome = (osm?.OsmCmlConvNome ?? "").Trim();
        if (cmlNome.Length > 0) return cmlNome;

        string cnvCod = (osm?.OsmCnv ?? "").Trim();

        Smm? smm = await _rtfRepository.GetSmm(serie, numero, smmNum);
        if (smm is not null && smm.SmmCthNum > 0 && !string.IsNullOrWhiteSpace(smm.SmmCnvCod))
            cnvCod = smm.SmmCnvCod.Trim();

        // The patient's agreement is read only when neither the OS nor the SMM gave a code and a
        // positive patient register was passed.
        if (cnvCod.Length == 0 && pacReg > 0)
        {
            Pac? pac = await _rtfRepository.GetPac(pacReg);
            cnvCod = (pac?.PacCnv ?? "").Trim();
        }

        if (cnvCod.Length == 0) return "";

        Cnv? cnv = await _rtfRepository.GetCnv(cnvCod);
        return (cnv?.CnvNome ?? "").Trim();
    }

    /// <summary>Busca os usuários que liberaram o registro clínico. Sem registro clínico, devolve lista vazia (evita query desnecessária).</summary>
    private async Task<List<DtoRtfUsuarioLibera>> ObterUsuariosLiberaAsync(Rcl? registroClinico)
    {
        if (registroClinico is null || string.IsNullOrWhiteSpace(registroClinico.RclCod))
            return [];

        return await _rtfRepository.GetUsuariosLibera(registroClinico.RclCod!, registroClinico.RclOsmSerie, registroClinico.RclOsm, registroClinico.RclPac, registroClinico.RclTpcod, registroClinico.RclDthr);
    }

    /// <summary>Concatena o campo escolhido por <paramref name="seletor"/> de todos os usuários retornados, separados por vírgula.</summary>
    private static string JuntarUsuariosLibera(IEnumerable<DtoRtfUsuarioLibera> usuarios, Func<DtoRtfUsuarioLibera, string?> seletor)
    {
        // Each selected value is trimmed, and blanks and nulls are dropped. " Nome1 ", null and
        // "Nome2" give "Nome1, Nome2", and an empty list gives "".
        var valores = usuarios
            .Select(u => seletor(u)?.Trim() ?? "")
            .Where(v => v.Length > 0);
        return string.Join(", ", valores);
    }

    /// <summary>
    /// Ajusta um campo no RTF
    /// </summary>
    private string AjustaCampoRtf(string rtf, string item, string campo, string valor)
    {
        // Only the first ordinal occurrence of the raw field text is replaced. A text that is not
        // found, for instance one already replaced by an earlier call, returns rtf unchanged.
        int pos = rtf.IndexOf(item, StringComparison.Ordinal);
        if (pos < 0)
            return rtf;

        if (valor == null)
            valor = string.Empty;

        if (valor == "X_X_X")
            return rtf;

        string formatacao = RtfUtil.ExtrairFormatacaoFldrslt(item);

        // The replacement is a FORMTEXT form field named campo that carries a hidden
        // CAMPO_PREENCHIDO marker. Its result keeps the formatting words that
        // RtfUtil.ExtrairFormatacaoFldrslt took from the original field, followed by a space and
        // the trimmed value.
        var novoCampo = @"{\field{\*\fldinst{ \rtlch FORMTEXT}{\*\v CAMPO_PREENCHIDO}{\formfield{\fftype0\fftypetxt0{\ffname " +
                        campo + @"}}}}{\fldrslt{" + formatacao + " " + valor.Trim() + @"}}}";

        rtf = rtf.Substring(0, pos) + novoCampo + rtf.Substring(pos + item.Length);

        return rtf;
    }

    /// <summary>
    /// Formata o RG separando os oito primeiros dígitos dos demais
    /// </summary>
    private static string FormatarRg(string rg)
    {
        // "123456789" has nine digits and prints "12345678 9". "1234567" prints unchanged.
        // "12.345.678" is not numeric and is returned only trimmed.
        if (string.IsNullOrWhiteSpace(rg))
            return "";

        rg = rg.Trim();

        // Values longer than TamanhoMaximoRg (10) or non-numeric are returned only
        // trimmed. Parsing removes leading zeros, for example "0123456789" becomes "12345678 9".
        if (rg.Length > TamanhoMaximoRg || !ulong.TryParse(rg, out ulong numero))
            return rg;

        var numeroFormatado = numero.ToString();

        if (numeroFormatado.Length <= 8)
            return numeroFormatado;

        return numeroFormatado.Insert(8, " ");
    }

    /// <summary>Monta a data no formato da carta a partir da cidade configurada: se a cidade estiver preenchida, antepõe {@c "Cidade, "}; caso contrário retorna apenas a data, sem separador inicial. O mês por extenso é capitalizado. Ex.: {@c FormatarDataCarta("São José dos Campos", new DateTime(2026,06,15))} retorna {@c "São José dos Campos, 15 de Junho de 2026"} e {@c FormatarDataCarta(null, new DateTime(2026,06,15))} retorna {@c "15 de Junho de 2026"}.</summary>
    /// <param name="cidade">Cidade da carta, já com Trim aplicado (vazia ou preenchida).</param>
    /// <param name="data">Data local da unidade usada na carta.</param>
    /// <returns>Data formatada com ou sem prefixo de cidade.</returns>
    private static string FormatarDataCarta(string? cidade, DateTime data)
    {
        // Month names always come from the pt-BR culture, whatever culture the server runs under.
        // Only the first letter is upper-cased; the rest is kept as the culture gives it.
        var culture = new CultureInfo("pt-BR");
        string dataPorExtenso = culture.DateTimeFormat.GetMonthName(data.Month);
        // Capitaliza a primeira letra do mês
        char primeiraLetraMaiuscula = char.ToUpper(dataPorExtenso[0], culture);
        dataPorExtenso = primeiraLetraMaiuscula + dataPorExtenso[1..];
        return $"{(string.IsNullOrEmpty(cidade) ? "" : cidade + ", ")}{data.Day} de {dataPorExtenso} de {data.Year}";
    }

    #endregion
        /// <summary>Carrega os placeholders do cabeçalho da prescrição médica (PEX) no RTF.
    /// Busca o registro na tabela Pex pela PK composta (PacReg + Dthr).
    /// Cada campo reconhecido é substituído; os demais permanecem como estão.</summary>
    /// <param name="rtf">Template RTF contendo os campos entre chaves.</param>
    /// <param name="pexPac">Código do paciente (PK composta PEX_PAC + PEX_DTHR).</param>
    /// <param name="pexDthr">Data/hora da prescrição (parte da PK composta).</param>
    /// <param name="somenteCampos">Conjunto opcional de campos a ajustar (caixa alta).
    /// Quando null, todos os campos são preenchidos.</param>
    /// <returns>RTF processado.</returns>
    public async Task<string> CarregaDadosPexRtf(string rtf, int pexPac, DateTime pexDthr, IReadOnlyCollection<string>? somenteCampos = null)
    {
        // A missing prescription returns the template unchanged. When one is found, only
        // recognized names are rewritten.
        var pex = await _rtfRepository.GetPex(pexPac, pexDthr);

        // Cabeçalho sem prescrição gravada: mantém os campos como estão.
        if (pex is null)
            return rtf;
        var campos = RtfUtil.BuscarCamposDocumento(rtf);

        foreach (var caminho in campos)
        {
            var campo = RtfUtil.BuscaCampo(caminho);
            var valor = "";
            Psv? psvMedico = null;
            var ajustarCampo = false;

            // somenteCampos is checked against the upper-cased name, so it must hold upper-case
            // entries. A name missing from it is skipped even when this method recognizes it.
            if (somenteCampos is not null && !somenteCampos.Contains(campo.ToUpper()))
                continue;

            switch (campo.ToUpper())
            {
                case "DATA":
                    valor = pex.PexDthr.ToString("dd/MM/yyyy");
                    ajustarCampo = true;
                    break;
                case "HORA":
                    // TimeOfDay is a TimeSpan, where "hh" means hours 0 to 23, so a prescription
                    // at 14:05 prints "14:05" with no AM/PM.
                    valor = pex.PexDthr.TimeOfDay.ToString("hh\\:mm");
                    ajustarCampo = true;
                    break;
                case "MEDICO":
                    // MEDICO and CRM each fetch the doctor separately. A prescription without a
                    // doctor asks for code 0, and a doctor that is not found blanks the field.
                    psvMedico = await _rtfRepository.GetPsv(pex.PexMed ?? 0);
                    if (psvMedico is not null)
                        valor = $"{psvMedico.PsvTrat} {psvMedico.PsvNome}";
                    ajustarCampo = true;
                    break;
                case "CRM":
                    psvMedico = await _rtfRepository.GetPsv(pex.PexMed ?? 0);
                    if (psvMedico is not null)
                        valor = psvMedico.PsvCrm?.ToString() ?? "";
                    ajustarCampo = true;
                    break;
                case "ESPECIALIDADE_REQ":
                    var especialidades = await _rtfRepository.GetEspecialidade(pex.PexMed ?? 0);
                    // Each qualifying specialty overwrites valor, so only the last one with both a
                    // name and an RQE code prints, followed by a newline. With none, the field is
                    // blanked.
                    foreach (var esp in especialidades)
                    {
                        if (!string.IsNullOrEmpty(esp.EspNome) && !string.IsNullOrEmpty(esp.EsmCodRqe))
                            valor = $"{esp.EspNome} - RQE N°:{esp.EsmCodRqe}\n";
                    }
                    ajustarCampo = true;
                    break;
                case "CID":
                    valor = pex.PexCid ?? "";
                    ajustarCampo = true;
                    break;
                case "DIAGNOSTICO":
                    // The diagnosis text comes from GetCid for the prescription's CID code and is
                    // written as returned.
                    var descricaoCid = await _rtfRepository.GetCid(pex.PexCid);
                    valor = descricaoCid;
                    ajustarCampo = true;
                    break;
                case "OBS":
                    valor = pex.PexObs ?? "";
                    ajustarCampo = true;
                    break;
            }

            // Only recognized names are rewritten; every other field stays as in the template.
            if (ajustarCampo)
                rtf = AjustaCampoRtf(rtf, caminho, campo, valor);
        }

        return rtf;
    }

    /// <summary>Carrega os placeholders do cabeçalho da anamnese (APM) no RTF: médico, e-mail, CRM, conselho,
    /// data, hora e especialidade do médico que registrou a anamnese. A consulta usa a PK composta
    /// (APM_PAC + APM_HSP + APM_NUM). Campos não reconhecidos permanecem como estão.</summary>
    /// <param name="rtf">Template RTF contendo os campos entre chaves.</param>
    /// <param name="apmPac">Código do paciente (PK composta).</param>
    /// <param name="apmHsp">Número do atendimento (PK composta).</param>
    /// <param name="apmNum">Número do APM (PK composta).</param>
    /// <returns>RTF processado.</returns>
    public async Task<string> CarregaDadosPscRtf(string rtf, int apmPac, int apmHsp, int apmNum)
    {
        // A missing anamnesis returns the template unchanged. Names are compared in upper case,
        // and each doctor-based field fetches the doctor again.
        var apm = await _rtfRepository.GetApm(apmPac, apmHsp, apmNum);

        if (apm is null)
            return rtf;

        var campos = RtfUtil.BuscarCamposDocumento(rtf);

        foreach (var caminho in campos)
        {
            var campo = RtfUtil.BuscaCampo(caminho);
            var valor = "";
            Psv? psvMedico = null;
            var ajustarCampo = false;

            switch (campo.ToUpper())
            {
                case "MEDICO":
                    psvMedico = await _rtfRepository.GetPsv(apm.ApmMed);
                    if (psvMedico is not null)
                        valor = $"{psvMedico.PsvTrat} {psvMedico.PsvNome}";
                    ajustarCampo = true;
                    break;
                case "MEDICO_EMAIL":
                    psvMedico = await _rtfRepository.GetPsv(apm.ApmMed);
                    if (psvMedico is not null)
                        valor = psvMedico.PsvEmail ?? "";
                    ajustarCampo = true;
                    break;
                case "CRM":
                    psvMedico = await _rtfRepository.GetPsv(apm.ApmMed);
                    if (psvMedico is not null) valor= psvMedico.PsvCrm?.ToString() ?? "";
                    ajustarCampo = true;
                    break;
                case "DATA":
                    // A missing anamnesis date blanks both DATA and HORA. HORA formats TimeOfDay
                    // as 24-hour hh:mm.
                    valor = apm.ApmDthr?.ToString("dd/MM/yyyy") ?? "";
                    ajustarCampo = true;
                    break;
                case "HORA":
                    valor = apm.ApmDthr?.TimeOfDay.ToString("hh\\:mm") ?? "";
                    ajustarCampo = true;
                    break;
                case "ESPECIALIDADE_REQ":
                    var especialidades = await _rtfRepository.GetEspecialidade(apm.ApmMed);
                    // Same rule as in CarregaDadosPexRtf: only the last specialty with both a name
                    // and an RQE code prints, followed by a newline.
                    foreach (var esp in especialidades)
                    {
                        if (!string.IsNullOrEmpty(esp.EspNome) && !string.IsNullOrEmpty(esp.EsmCodRqe))
                            valor = $"{esp.EspNome} - RQE N°:{esp.EsmCodRqe}\n";
                    }
                    ajustarCampo = true;
                    break;
                case "CONSELHO":
                    psvMedico = await _rtfRepository.GetPsv(apm.ApmMed);
                    if (psvMedico is not null)
                        valor = psvMedico.PsvConselho ?? "";
                    ajustarCampo = true;
                    break;
            }

            if (ajustarCampo)
            {
                rtf = AjustaCampoRtf(rtf, caminho, campo, valor);
            }
        }

        return rtf;
    }

    #region Métodos Públicos - Processamento de Campos

    /// <summary>
    /// Remove campos não preenchidos do RTF
    /// </summary>
    public string RemoverCamposNaoPreenchidos(string rtf)
    {
        // Delegates wholly to RtfUtil.RemoverCamposNaoPreenchidos.
        return RtfUtil.RemoverCamposNaoPreenchidos(rtf);
    }

    #endregion
}
