/*
 * Fills merge fields inside RTF text with values from the database and returns the new text. Each
 * fill method first collects every brace-balanced "{\field" group, then every "{\txfielddef"
 * group, using ObterConteudoTags. It names each group with BuscaCampo, or with a DCE- number for
 * descriptor entries. It then computes a value from patient, provider, exam request, request or
 * descriptor records. Finally it swaps the whole group text for a new FORMTEXT field that carries
 * the same name and the value. Because the rewritten field keeps its name, later passes such as
 * ExtrairValorCampo, ListarCampos and SubstituirValor can still find it. Current times come from
 * FusoHorario, whose offset SetClaim sets from the caller's sector; configuration text comes from
 * Ini.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Context;
using Smart.Database.Models;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.Extensao;
using System.Text.RegularExpressions;
using Smart.Business.BLL.FilaDeEspera;
using Smart.Business.UTIL;
using System.Data;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.Prestador;
using Smart.Business.BLL.PrestadorServico;
using Smart.Business.BLL.Descritores;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.DTO.Prestador;
using Syncfusion.HtmlConverter;
using Syncfusion.DocIORenderer;
using Syncfusion.Pdf;
using Syncfusion.DocIO;
using System.Drawing.Imaging;
using System.Drawing;

namespace Smart.Business.Service
{
    /// <summary>
    /// Holds the injected database contexts, the caller's claims and two helpers built from them.
    /// It never changes the string it receives: every fill method returns a new string with the
    /// replacements applied.
    /// </summary>
    public class RTF
    {
        /// <summary>
        /// Claims of the current caller. The field is public, and SetClaim replaces it only when it
        /// is null or has no Ambiente.
        /// </summary>
        public ClaimsSmart _claim;
        /// <summary>
        /// Gives the unit's current date and time for every date or time that is written into a
        /// field. SetClaim sets its UTC offset.
        /// </summary>
        private FusoHorario _fusoHorario;
        /// <summary>
        /// Reads configuration keys such as [CONSULT] ASS_CD_TXT and [SMART] URL_QRCODE. It is
        /// built with the claim given to the constructor.
        /// </summary>
        private Ini _ini;
        private readonly IMemoryCache _memoryCache;
        private readonly SmartDbServiceContext _smartDbServiceContext;
        private readonly SmartDbIniContext _smartDbIniContext;
        private readonly SmartDbPacienteContext _smartDbPacienteContext;
        private readonly SmartDbPrestadorContext _smartDbPrestadorContext;
        private readonly SmartDbDescritorContext _smartDbDescritorContext;
        private readonly SmartDbPedidoExameContext _smartDbPedidoExameContext;
        private readonly SmartDbPscContext _smartDbPscContext;
        /// <summary>
        /// Used to resolve BLLFilaDeEspera, BLLPrestadorServico and BLLDescritor inside the methods
        /// that need them, rather than taking them as constructor parameters.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;


        /// <summary>
        /// Names recognised by BuscaCampo, searched in this order with a substring test. Some
        /// entries repeat (for example "CONVENIO_EMPRESA", "MEDICO", "CRM", "CID", "CONSELHO"). A repeat never
        /// changes the result, because the first occurrence returns first.
        /// </summary>
        readonly List<string> campos = new List<string>
        {
            "OBS_PACIENTE",
            "PACIENTE",
            "PESO",
            "ALTURA",
            "IDADE_EXTENSO",
            "IDADE",
            "SEXO",
            "HOJE",
            "HOJE_CARTA",
            "AGORA",
            "IDENTIDADE",
            "RG_ORGAO",
            "RG",
            "CPF",
            "PROFISSAO",
            "OCUPACAO",
            "APELIDO",
            "NOME_DA_MAE",
            "NOME_DO_PAI",
            "INSTRUCAO",
            "ENDERECO_NUM",
            "ENDERECO",
            "END",
            "COMPLEMENTO_EXTRA",
            "COMPLEMENTO",
            "COMP",
            "CEP",
            "CIDADE",
            "UF",
            "TELEFONE2",
            "TELEFONE",
            "CELULAR",
            "PRONTUARIO",
            "CONVENIO",
            "MATRICULA",
            "DTADM",
            "ESTADO_CIVIL",
            "PROB_DIAG",
            "PROBLEMAS",
            "DIAGNOSTICOS",
            "DIAG_PRINCIPAL",
            "ESTADIAMENTO_KPS",
            "ESTADIAMENTO_TUMOR",
            "ESTADIAMENTO_NODOS",
            "ESTADIAMENTO_METASTASE",
            "ESTADIAMENTO_GRAU",
            "ESTADIAMENTO_ESTADIO",
            "ESTADIAMENTO_CID",
            "ESTADIAMENTO_CID_TOPO",
            "ESTADIAMENTO_CID_HISTO",
            "ESTADIAMENTO_ECOG",
            "SUP_CORP",
            "DT_ATEND",
            "MEDICO_EMAIL",
            "MEDICO",
            "CRM",
            "REGISTRO",
            "NOME_DO_PACIENTE",
            "NOME_SOCIAL",
            "ACOMPANHANTE",
            "DT_NASC",
            "LIVRE_",
            "DATA_DE_NASCIMENTO",
            "DT_REG",
            "SUPERF_CORPO",
            "TITULAR",
            "GRUPO_SANGUINEO",
            "RG_ORGAO",
            "PLANO",
            "TRAT_NUMERO",
            "CID_PAC",
            "GRAU_DE_INSTRUC",
            "NATURALIDADE",
            "OBS_PACIENTE",
            "RELIGIAO",
            "COR",
            "ESTADO",
            "COMPLEMENTO_EXTRA",
            "COMPLEMENTO",
            "ENDERECO",
            "ENDERECO_NUM",
            "IDADE_EXTENSO",
            "RAMAL",
            "FONE_COMERCIAL",
            "CONVENIO_EMPRESA",
            "NASC",
            "CONVENIO_EMPRESA",
            "CID_COD",
            "CID_NOME",
            "CID",
            "DT_FILA_INICIO",
            "DT_FILA_FIM",
            "INTERN_ADMISSAO",
            "INTERN_DIAS",

            // campos prestador
            "ESPECIALIDADE_RQE",
            "ASSINATURA",
            "ASS_ELETRONICA",
            "QRCODE_ASS_DIGITAL_ITI",
            "CO_ASSINATURA",
            "CONSELHO",
            "LIVRE_DATA_ATUAL",
            "DATA_ATUAL",

            //campos do PSC 
            "MEDICO",
            "MEDICO_EMAIL",
            "CRM",
            "DATA",
            "HORA",
            "ESPECIALIDADE_REQ",
            "CID",
            "DIAGNOSTICO",
            "OBS",
            "CONSELHO",

        };

        /// <summary>
        /// A complete RTF document with a font table, a colour table, page setup and one empty
        /// centred paragraph. It can serve as blank text to start from.
        /// </summary>
        public string rtfVazio = "{\\rtf1\\ansi\\ansicpg1252\\uc1\\deff0{\\fonttbl  {\\f0\\fnil\\fcharset0\\fprq2 Arial;}  {\\f1\\fswiss\\fcharset0\\fprq0 Arial;}  {\\f2\\froman\\fcharset0\\fprq2 Times New Roman;}  {\\f3\\froman\\fcharset2\\fprq2 Symbol;}}  {\\colortbl;\\red0\\green0\\blue0;\\red255\\green255\\blue255;\\red0\\green0\\blue0;}  {\\stylesheet{\\s0\\itap0\\nowidctlpar\\f0\\fs24 [Normal];}{\\*\\cs10\\additive Default Paragraph Font;}}  {\\*\\generator TX_RTF32 15.0.530.503;}  \\deftab1134\\paperw11905\\paperh16838\\margl283\\margt567\\margr283\\margb567\\widowctrl\\formshade\\sectd  \\headery720\\footery720\\pgwsxn11906\\pghsxn16838\\marglsxn1134\\margtsxn1134\\margrsxn1134\\margbsxn1134\\pard\\itap0\\nowidctlpar\\qc\\ri4\\tx850\\tx1700\\tx2550\\tx3400\\tx4250\\tx5100\\tx5950\\tx6800\\tx7650\\tx8500\\tx9350\\tx10200\\tx11050\\tx11900\\plain\\f1\\fs22\\cf3\\par\\pard\\itap0\\nowidctlpar\\qc}";

        // fim campos
        public RTF(
            IServiceProvider serviceProvider,
            IMemoryCache memoryCache,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbIniContext smartDbIniContext,
            ClaimsSmart claim,
            SmartDbPacienteContext smartDbPacienteContext,
            SmartDbPrestadorContext smartDbPrestadorContext,
            SmartDbDescritorContext smartDbDescritorContext,
            SmartDbPedidoExameContext smartDbPedidoExameContext,
            SmartDbPscContext smartDbPscContext
        )
        {
            _smartDbPscContext = smartDbPscContext;
            _smartDbPedidoExameContext = smartDbPedidoExameContext;
            _smartDbDescritorContext = smartDbDescritorContext;
            _smartDbPrestadorContext = smartDbPrestadorContext;
            _serviceProvider = serviceProvider;
            _smartDbPacienteContext = smartDbPacienteContext;
            _claim = claim;
            _smartDbIniContext = smartDbIniContext;
            _smartDbServiceContext = smartDbServiceContext;
            _memoryCache = memoryCache;
            // FusoHorario and Ini are created here from the injected contexts and the
            // constructor's claim, so their state belongs to this instance. SetClaim later patches
            // the claim inside Ini and the UTC offset inside FusoHorario.
            _fusoHorario = new FusoHorario(_smartDbServiceContext, _memoryCache);
            _ini = new Ini(_smartDbIniContext, _claim);
        }

        public void SetClaim(ClaimsSmart claimSmart)
        {
            // The held claim is replaced only when it is missing or has no Ambiente. A complete
            // claim set by the constructor therefore wins over the argument.
            if (_claim == null)
            {
                _claim = claimSmart;
            }

            if (_claim.Ambiente == null)
            {
                _claim = claimSmart;
            }

            // Ini keeps its own claim reference, so the same null-or-no-Ambiente check runs on it
            // separately.
            if (_ini._claimsSmart == null)
            {
                _ini._claimsSmart = claimSmart;
            }

            if (_ini._claimsSmart.Ambiente == null)
            {
                _ini._claimsSmart = claimSmart;
            }

            // Unlike the claims, the UTC offset is reset from the new claim's Setor on every call,
            // so later ObterHoraUnidade calls follow the caller's sector.
            _fusoHorario.SetUtc(claimSmart.Setor);
        }

        /// <summary>
        /// Replaces patient fields for the patient with register pacReg. An unknown register throws
        /// SmartWarningException, whereas the provider, exam request and request variants return
        /// the text unchanged when their record is missing.
        /// </summary>
        public string CarregaDadosPacienteNoRtf(string rtf, int pacReg)
        {
            var paciente = _smartDbPacienteContext.Pacs.Where(p => p.PacReg == pacReg).FirstOrDefault();

            if (paciente == null)
            {
                throw new SmartWarningException("Paciente não encontrado.");
            }

            // Both ends of the window start at the unit's current time. DefinirPeriodoFila
            // receives them by reference and sets the queue window that the queue and companion
            // lookups below use.
            var horaUnidade = _fusoHorario.ObterHoraUnidade();
            var dthrIni = horaUnidade;
            var dthrFim = horaUnidade;

            BLLFilaDeEspera _bLLFilaDeEspera = _serviceProvider.GetRequiredService<BLLFilaDeEspera>();

            _bLLFilaDeEspera.DefinirPeriodoFila("999", ref dthrIni, ref dthrFim);

            // Only the first queue entry of this patient whose arrival lies inside that window is
            // used. It may be null, which DT_FILA_INICIO and DT_FILA_FIM check.
            var fle = _smartDbPacienteContext.Fles.Where(
                f => f.FlePacReg == pacReg
                && f.FleDthrChegada >= dthrIni
                && f.FleDthrChegada <= dthrFim
            ).FirstOrDefault();

            // All groups are gathered before any replacement, and txfielddef groups are appended
            // after the field groups. The list therefore holds field groups first, in document
            // order.
            List<string> chamadasCampo = ObterConteudoTags(rtf, "{\\field");
            var txFieldDefs = ObterConteudoTags(rtf, "{\\txfielddef");
            foreach (var txFieldDef in txFieldDefs)
            {
                chamadasCampo.Add(txFieldDef);
            }

            // Each entry is the full brace-balanced group text, which is also the exact string
            // passed to Replace below.
            foreach (var dic in chamadasCampo)
            {
                // BuscaCampo returns an empty string, not null, when no name matches. An unknown
                // group then passes through the switch with an empty value and is left as it is.
                string campo = BuscaCampo(dic);
                string retornaCampo = "";
                if (campo != null)
                {
                    switch (campo)
                    {
                        case "PACIENTE":
                        case "NOME_DO_PACIENTE":
                            retornaCampo = paciente.PacNome;
                            break;
                        case "REGISTRO":
                            int pacReg_ = paciente.PacReg;
                            retornaCampo = pacReg_.ToString();
                            break;
                        case "PRONTUARIO":
                            retornaCampo = paciente.PacPront.ToString();
                            break;
                        case "NOME_SOCIAL":
                            retornaCampo = paciente.PacNomeSocial;
                            break;

                        // The companion is the first Acps row of the patient whose last date falls
                        // inside the queue window, so companions from other periods are not
                        // printed.
                        case "ACOMPANHANTE":
                            var acp = _smartDbPacienteContext.Acps.Where(
                                a =>
                                a.AcpPacReg == paciente.PacReg
                                && a.AcpDtult >= dthrIni
                                && a.AcpDtult <= dthrFim
                            ).FirstOrDefault();

                            if (acp == null)
                            {
                                retornaCampo = "";
                                break;
                            }

                            retornaCampo = acp.AcpNome;
                            break;
                        case "DT_NASC":
                        case "NASC":

                            // With no birth date the value is null. The emptiness check at the end
                            // treats null like empty, so the field keeps its placeholder.
                            retornaCampo = paciente.PacNasc?.ToString("dd/MM/yyyy");
                            break;
                        case "DT_REG":
                            retornaCampo = paciente.PacDreg.ToString("dd/MM/yyyy");
                            break;
                        case "SEXO":
                            // Only the codes M and F are translated. Any other code, including
                            // null, gives an empty value, and the field is not rewritten.
                            switch (paciente.PacSexo)
                            {
                                case "M":
                                    retornaCampo = "Masculino";
                                    break;
                                case "F":
                                    retornaCampo = "Feminino";
                                    break;
                                default:
                                    retornaCampo = "";
                                    break;
                            }

                            break;
                        case "PESO":
                            retornaCampo = paciente.PacPeso.ToString();
                            break;
                        case "ALTURA":
                            retornaCampo = paciente.PacAlt.ToString();
                            break;
                        case "ESTADO_CIVIL":
                            // Single-letter marital status codes map to Portuguese labels. An
                            // unknown code gives an empty value.
                            switch (paciente.PacEstCivil)
                            {
                                case "S":
                                    retornaCampo = "Solteiro(a)";
                                    break;
                                case "C":
                                    retornaCampo = "Casado(a)";
                                    break;
                                case "V":
                                    retornaCampo = "Viúvo(a)";
                                    break;
                                case "D":
                                    retornaCampo = "Desquitado(a)";
                                    break;
                                case "I":
                                    retornaCampo = "Divorciado(a)";
                                    break;
                                default:
                                    retornaCampo = "";
                                    break;
                            }

                            break;

                        case "SUPERF_CORPO":
                            // Height and weight are converted to double and passed to CalcularBSA
                            // with the code DUBO. The result is written with the default number
                            // formatting of its type.
                            retornaCampo = SuperficieCorporea.CalcularBSA(Convert.ToDouble(paciente.PacAlt), Convert.ToDouble(paciente.PacPeso), "DUBO").ToString();
                            break;

                        case "ENDERECO_NUM":
                            // A nullable decimal prints as an empty string when it has no value,
                            // so a missing house number leaves the field untouched.
                            decimal? num = paciente.PacEndNum;
                            retornaCampo = num.ToString();
                            break;

                        case "OBS_PACIENTE":
                            retornaCampo = paciente.PacObs;
                            break;
                        case "NATURALIDADE":
                            retornaCampo = "NAO IMPLEMENTADO";
                            break;
                        case "DT_FILA_INICIO":
                            // With no queue entry in the window, the value stays empty and the
                            // field keeps its placeholder.
                            if (fle == null)
                            {
                                break;
                            }

                            // Arrival is printed with the default ToString, so its format follows
                            // the current culture rather than the fixed dd/MM/yyyy used for other
                            // dates.
                            retornaCampo = fle.FleDthrChegada.ToString();
                            break;
                        case "DT_FILA_FIM":
                            if (fle == null)
                            {
                                break;
                            }

                            retornaCampo = fle.FleDthrFinal.ToString();

                            break;
                        case "NOME_DA_MAE":
                            retornaCampo = paciente.PacNomeMae;
                            break;
                        case "NOME_DO_PAI":
                            retornaCampo = "NAO IMPLEMENTADO";
                            break;

                        case "TELEFONE":
                            retornaCampo = paciente.PacFone;
                            break;
                        case "RELIGIAO":
                            retornaCampo = "NAO IMPLEMENTADO";
                            break;
                        case "CONVENIO":
                            // The insurance name is looked up by the patient's PacCnv code. A
                            // missing Cnvs row gives an empty value.
                            var convenio = _smartDbPacienteContext.Cnvs.FirstOrDefault(c => c.CnvCod == paciente.PacCnv);
                            retornaCampo = convenio == null ? "" : convenio.CnvNome;

                            break;
                        case "OCUPACAO":
                            // Occupation and profession are both names from the Pros table, looked
                            // up by two different patient codes.
                            Pro profOcup = _smartDbPacienteContext.Pros.FirstOrDefault(p => p.ProCod == paciente.PacProCodOcup);
                            retornaCampo = profOcup == null ? "" : profOcup.ProNome;
                            break;
                        case "PROFISSAO":
                            Pro profPac = _smartDbPacienteContext.Pros.FirstOrDefault(p => p.ProCod == paciente.PacProCod);
                            retornaCampo = profPac == null ? "" : profPac.ProNome;
                            break;
                        case "CONVENIO_EMPRESA":
                            // The inner join with Emps means the insurance name is returned only
                            // when its company code has a matching Emps row; otherwise the value
                            // is empty.
                            retornaCampo = _smartDbPacienteContext.Cnvs.Join(_smartDbPacienteContext.Emps
                                , cnv => cnv.CnvEmpCod
                                , emp => emp.EmpCod
                                , (cnv, emp) => new { cnv, emp })
                                .Where(h => h.cnv.CnvCod == paciente.PacCnv)
                                .Select(h => h.cnv.CnvNome).FirstOrDefault() ?? "";
                            break;
                        case "RG_ORGAO":
                            // The issuing body and the state are joined with no separator.
                            // Concatenation treats a null part as empty.
                            retornaCampo = paciente.PacNumrgOrg + paciente.PacNumrgUf;
                            break;
                        case "INTERN_ADMISSAO":
                        case "INTERN_DIAS":
                            // Both the admission date and the day count come from the first Hsps
                            // row of the patient whose status is not A.
                            var int1 = _smartDbPacienteContext.Hsps.FirstOrDefault(h => h.HspPac == paciente.PacReg && h.HspStat != "A");
                            if (int1 != null)
                            {
                                if (campo == "INTERN_ADMISSAO")
                                {
                                    retornaCampo = int1.HspDthre.ToString("dd/MM/yyyy");
                                }
                                else
                                {
                                    // Days is the whole-day part of the elapsed time, so an
                                    // admission 10 days and 23 hours before now prints 10.
                                    retornaCampo = (_fusoHorario.ObterHoraUnidade() - int1.HspDthre).Days.ToString();
                                }
                            }
                            else
                            {
                                retornaCampo = "";
                            }

                            break;
                        case "TRAT_NUMERO":
                            // Uses the row with status A and type T. With no such row the value is
                            // 0, which is not empty, so this field is always rewritten.
                            var int2 = _smartDbPacienteContext.Hsps.FirstOrDefault(x => x.HspPac == paciente.PacReg && x.HspStat == "A" && x.HspTratInt == "T");
                            retornaCampo = int2 == null ? "0" : int2.HspNum.ToString();
                            break;
                        case "ENDERECO":
                            retornaCampo = paciente.PacEnd;
                            break;
                        case "RG":
                            // RG values longer than 10 characters after trimming are printed as
                            // they are. Shorter ones are converted to a number and formatted as 8
                            // digits, a space, then 2 digits, e.g. 1234567890 gives "12345678 90".
                            // Non-numeric text is printed trimmed, and empty text prints nothing.
                            retornaCampo = !string.IsNullOrWhiteSpace(paciente.PacNumrg) &&
                                   (paciente.PacNumrg.Trim().Length > 10) ?
                                   paciente.PacNumrg.Trim() :
                                   ulong.TryParse(paciente.PacNumrg?.Trim(), out ulong rg) ? rg.ToString(@"######## ##").Trim() : (paciente.PacNumrg?.Trim() ?? "");
                            break;
                        case "UF":
                            retornaCampo = paciente.PacUf;
                            break;
                        case "CPF":
                            // The CPF is formatted as 000.000.000-00, e.g. 12345678901 gives
                            // "123.456.789-01". Leading zeros are restored by the format.
                            // Only the digits are used, and a missing CPF prints nothing.
                            string cpfDigitos = Regex.Replace(paciente.PacNumcpf ?? "", @"\D", "");
                            retornaCampo = ulong.TryParse(cpfDigitos, out ulong cpf) ? cpf.ToString(@"000\.000\.000\-00") : "";
                            break;
                        case "CEP":
                            retornaCampo = paciente.PacCep;
                            break;
                        case "COR":
                            retornaCampo = "NAO IMPLEMENTADO";
                            break;
                        case "PLANO":
                            retornaCampo = "NAO IMPLEMENTADO";
                            break;
                        case "RAMAL":
                            retornaCampo = paciente.PacRamal;
                            break;
                        case "IDADE":
                            // A missing birth date is replaced by 1900-01-01 before the age is
                            // computed, so the field still receives a number.
                            var bcc = paciente.PacNasc ?? Convert.ToDateTime("1900-01-01");
                            retornaCampo = Idade.CalcularIdade(bcc).ToString();
                            break;
                        case "IDADE_EXTENSO":
                            // Here a missing birth date becomes DateTime.MinValue instead, so the
                            // two age fields treat a null birth date differently.
                            retornaCampo = Idade.IdadePorExtenso(paciente.PacNasc ?? DateTime.MinValue);
                            break;
                        case "TITULAR":
                            retornaCampo = paciente.PacTit;
                            break;
                        case "FONE_COMERCIAL":
                            retornaCampo = paciente.PacFone2;
                            break;
                        case "ESTADO":
                            retornaCampo = paciente.PacUf;
                            break;

                        case "CIDADE":
                            retornaCampo = "NAO IMPLEMENTADO";
                            break;


                        case "MATRICULA":
                            retornaCampo = paciente.PacMatrEmp;
                            break;
                        case "GRUPO_SANGUINEO":
                            retornaCampo = paciente.PacAborh;
                            break;

                        case "GRAU_DE_INSTRUC":
                            retornaCampo = "NAO IMPLEMENTADO";
                            break;
                        case "COMPLEMENTO":
                            retornaCampo = paciente.PacComp;
                            break;
                        case "COMPLEMENTO_EXTRA":
                            retornaCampo = "NAO IMPLEMENTADO";
                            break;
                        case "CID":
                        case "CID_PAC":
                        case "CID_COD":
                        case "CID_NOME":

                            // The patient's PacDiagCid is joined to Cids, and the placeholder
                            // C.I.D is kept when there is no matching row. When a row matches,
                            // CID, CID_PAC and CID_COD print the code, and CID_NOME prints the
                            // description.
                            Cid? cid = _smartDbPacienteContext.Pacs.Where(pac => pac.PacReg == paciente.PacReg)
                               .Join(_smartDbPacienteContext.Cids, pac => pac.PacDiagCid, cid => cid.CidCod, (pac, cid) => new { pac, cid })
                               .Where(h => h.pac.PacReg == paciente.PacReg).Select(h => h.cid).FirstOrDefault();
                            retornaCampo = "C.I.D";
                            if (cid == null)
                            {
                                break;
                            }
                            if (campo == "CID_PAC" || campo == "CID" || campo == "CID_COD")
                            {
                                retornaCampo = paciente.PacDiagCid;
                            }
                            if (campo == "CID_NOME")
                            {
                                retornaCampo = cid.CidNome;
                            }
                            break;
                        case "DATA_DE_NASCIMENTO":
                            retornaCampo = paciente.PacNasc?.ToString("dd/MM/yyyy");
                            break;
                    }
                }

                // Null or empty values skip the rewrite, so a field with no data keeps its
                // original placeholder text in the output.
                if (!retornaCampo.IsNullOrEmpty())
                {
                    // The replacement is a FORMTEXT form field. Its ffname is the recognised name,
                    // and its result is the trimmed value in font 1 at 22 half-points.
                    // ExtrairValorCampo's pattern matches exactly this layout.
                    string campo_ = "{\\field{\\*\\fldinst{ \\rtlch FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + campo + "}}}}{\\fldrslt{\\f1\\fs22\\cf0\\up0\\dn0 " + retornaCampo.Trim() + "}}}";
                    // Replace swaps every identical copy of the group, so duplicate placeholders
                    // all receive the value. A duplicate met later in the list finds nothing left
                    // to replace.
                    rtf = rtf.Replace(dic, campo_);
                }
            }

            return rtf;
        }

        public string CarregaDadosPrestadorNoRtf(string cabTexto, string usuario, int pacReg = 0, bool sign = false, string sHash = "", string sCdgChaveQrCode = "")
        {
            // The provider is found by joining Psvs to Usrs on the user's UsrPsv code and
            // filtering by login. The first match is used.
            var prestador = _smartDbPrestadorContext.Psvs.Join(_smartDbPrestadorContext.Usrs
            , psv => psv.PsvCod
            , usr => usr.UsrPsv
            , (psv, usr) => new { psv = psv, usr = usr })
            .Where(h => h.usr.UsrLogin == usuario)
            .Select(h => h.psv).FirstOrDefault();

            // Marks a signature field that must be rewritten even though its value is empty.
            bool campoVazio = false;

            // With no provider for the login, the text is returned unchanged rather than an
            // exception being thrown.
            if (prestador == null)
            {
                return (cabTexto);
            }

            List<string> chamadasCampo = ObterConteudoTags(cabTexto, "{\\field");
            var txFieldDefs = ObterConteudoTags(cabTexto, "{\\txfielddef");
            foreach (var txFieldDef in txFieldDefs)
            {
                chamadasCampo.Add(txFieldDef);
            }

            BLLPrestadorServico _bLLPrestadorServico = _serviceProvider.GetRequiredService<BLLPrestadorServico>();


            foreach (var dicParametros in chamadasCampo)
            {
                string campo = BuscaCampo(dicParametros);
                string retornaCampo = "";
                if (campo != null)
                {
                    switch (campo)
                    {
                        case "ESPECIALIDADE_RQE":

                            // Each specialty becomes a line of the form name, dash, RQE code, and
                            // the lines are joined with newline characters. For example, two
                            // specialties give "A - 1\nB - 2".
                            List<DTOEspecialidadeMedica> especialidades = _bLLPrestadorServico.BuscarEspecialidade(prestador.PsvCod);
                            foreach (DTOEspecialidadeMedica espec in especialidades)
                            {
                                if (retornaCampo != "")
                                    retornaCampo += "\n";

                                retornaCampo += espec.EspNome + " - " + espec.EsmCodRqe;
                            }
                            break;
                        case "ASSINATURA":
                            // The signature image is the Imgs row referenced by PsvImgCodAssinat.
                            // With no such row the value stays empty and the field is not
                            // rewritten.
                            Img img = _smartDbPrestadorContext.Imgs.Where(x => x.ImgCod == prestador.PsvImgCodAssinat).FirstOrDefault();
                            if (img == null)
                            {
                                break;
                            }

                            // The stored bytes are decoded into a Bitmap, converted to a Windows
                            // metafile and then to hex, which is the form an RTF \pict group
                            // holds. The picture header uses fixed size and scale words, whatever
                            // the size of the source image.
                            using (MemoryStream ms = new MemoryStream(img.ImgImagem))
                            {
                                using (Bitmap bitmap = new Bitmap(ms))
                                {
                                    string wmfHex = Imagens.ConverterImagemParaHex(Imagens.ConverterBitmapParaWMF(bitmap));
                                    retornaCampo = "{\\pict\\wmetafile8\\picw2032\\pich1439\\picwgoal1440\\pichgoal1020\\picscalex100\\picscaley100\\blipupi120 "
                                     + wmfHex + "}";

                                }
                            }
                            break;
                        case "ASS_ELETRONICA":
                            string assinatura = "";
                            campoVazio = false;
                            // The electronic signature text is produced only when sign is set. The
                            // else branch only clears the placeholder.
                            if (sign)
                            {
                                // A custom template from [CONSULT] ASS_CD_TXT takes priority. The
                                // built-in text is used only when that key is empty or missing.
                                assinatura = _ini.GetIni("CONSULT", "ASS_CD_TXT", "");
                                if (assinatura == "" || assinatura == null)
                                {
                                    assinatura = "Este documento foi assinado digitalmente, ";
                                    assinatura += "conforme Medida Provisória Nº 2.200-2 de 24/08/2001. \\par ";
                                    assinatura += "Nome do profissional: " + prestador.PsvNome + ". ";


                                    //Se for um prestador que não tem conselho pode ser medico ou psicologisa

                                    if (string.IsNullOrEmpty(prestador.PsvConselho) || prestador.PsvConselho == "CRM")
                                    {
                                        // In the default text the CRM line is added only when the
                                        // council is empty or CRM and the number is positive.
                                        // Other councils get no registration number there.
                                        if (prestador.PsvCrm > 0)
                                        {
                                            assinatura += "CRM: " + prestador.PsvCrm;
                                            assinatura += ". ";
                                        }
                                    }

                                    // The default text embeds the unit time at the moment of
                                    // filling, with seconds.
                                    assinatura += "Data e Hora: " + _fusoHorario.ObterHoraUnidade().ToString("dd/MM/yyyy HH:mm:ss") + ". ";
                                }

                                // The check is case-insensitive through ToUpper and Replace
                                // ignores case too, so a lowercase token is replaced as well.
                                while (assinatura.ToUpper().Contains("@CPF;"))
                                {
                                    assinatura = assinatura.Replace("@CPF;", prestador.PsvCpf, StringComparison.OrdinalIgnoreCase);
                                }

                                while (assinatura.ToUpper().Contains("@NOME;"))
                                {
                                    assinatura = assinatura.Replace("@NOME;", prestador.PsvNome.Trim(), StringComparison.OrdinalIgnoreCase);
                                }
                                while (assinatura.ToUpper().Contains("@CONSELHO;"))
                                {
                                    assinatura = assinatura.Replace("@CONSELHO;", prestador.PsvConselho, StringComparison.OrdinalIgnoreCase);
                                }
                                while (assinatura.ToUpper().Contains("@CRM;"))
                                {
                                    assinatura = assinatura.Replace("@CRM;", prestador.PsvCrm.ToString(), StringComparison.OrdinalIgnoreCase);
                                }
                                // The unit time is read once, so every @DATA; token receives the
                                // same moment. Each token becomes the time as HH:mm, then the
                                // value of ObterUtc followed by ":00", then "de" and the date as
                                // dd/MM/yyyy.
                                var dt = _fusoHorario.ObterHoraUnidade();
                                var d = dt.ToString("dd/MM/yyyy HH:mm:ss");
                                while (assinatura.ToUpper().Contains("@DATA;"))
                                {
                                    d = dt.ToString("HH:mm") + " " + _fusoHorario.ObterUtc() + ":00 de " + dt.ToString("dd/MM/yyyy");
                                    assinatura = assinatura.Replace("@DATA;", d, StringComparison.OrdinalIgnoreCase);
                                }
                                // A template containing @HASH; requires a non-empty sHash;
                                // otherwise the whole call fails with SmartWarningException.
                                // Templates without the token ignore sHash.
                                if (assinatura.ToUpper().Contains("@HASH;"))
                                {
                                    if (string.IsNullOrEmpty(sHash)) throw new SmartWarningException("Não foi possível encontrar o Hash da assinatura!");
                                    while (assinatura.ToUpper().Contains("@HASH;"))
                                    {
                                        assinatura = assinatura.Replace("@HASH;", sHash, StringComparison.OrdinalIgnoreCase);
                                    }
                                }
                                retornaCampo = assinatura;
                            }
                            else
                            {
                                retornaCampo = "";
                                // When not signing, a field that carries \*\txfieldtext
                                // placeholder text is flagged. It is then rewritten with an empty
                                // result, which removes the visible placeholder.
                                if (dicParametros.Contains(@"\*\txfieldtext")) campoVazio = true;
                            }
                            break;
                        case "QRCODE_ASS_DIGITAL_ITI":
                            campoVazio = false;
                            if (sign)
                            {
                                // The QR code needs [SMART] URL_QRCODE. A missing key throws
                                // before any drawing, outside the try below, so its own message
                                // reaches the caller.
                                var endPointQrCode = _ini.GetIni("SMART", "URL_QRCODE", "");
                                if (endPointQrCode == "" || endPointQrCode == null)
                                {
                                    throw new SmartWarningException("Não foi configurado a URL, favor configurar em [SMART] chave URL_QRCODE.");
                                }

                                // The QR payload is the configured URL followed by the key passed
                                // in; for example, base "X/" and key "ABC" give "X/ABC".
                                sCdgChaveQrCode = endPointQrCode + sCdgChaveQrCode;
                                try
                                {
                                    // ZXing renders a 110 by 110 pixel QR code with no quiet
                                    // margin into a Bitmap.
                                    var barcodeWriter = new ZXing.BarcodeWriter<Bitmap>
                                    {
                                        Format = ZXing.BarcodeFormat.QR_CODE,
                                        Options = new ZXing.Common.EncodingOptions
                                        {
                                            Height = 110,
                                            Width = 110,
                                            Margin = 0,
                                        },
                                        Renderer = new ZXing.Windows.Compatibility.BitmapRenderer()
                                    };
                                    var qrCodeBmp = barcodeWriter.Write(sCdgChaveQrCode);

                                    int newhHeight = 110;
                                    int newWidth = 150;
                                    // Bitmap takes width first, then height, so this canvas is 110
                                    // wide and 150 tall. The QR code fills the top 110 pixels, and
                                    // the remaining 40 hold the two text lines.
                                    using (var newBmp = new Bitmap(newhHeight, newWidth))
                                    {
                                        using (var graphics = Graphics.FromImage(newBmp))
                                        {

                                            graphics.Clear(Color.White);
                                            graphics.DrawImage(qrCodeBmp, 0, 0, qrCodeBmp.Width, qrCodeBmp.Height);

                                            // Adicionar texto embaixo
                                            var fonte = new Font("Arial", 8);
                                            var brush = new SolidBrush(Color.Black);
                                            float textoX = 0;
                                            // The label starts 5 pixels below the QR code, at y
                                            // 115. The padded register is drawn 15 pixels lower,
                                            // in bold.
                                            float textoY = qrCodeBmp.Height + 5;
                                            var pacReg01 = pacReg.ToString();
                                            // PadLeft(12) right-aligns the register in 12
                                            // characters; for example, 4567 becomes eight spaces
                                            // followed by 4567.
                                            pacReg01 = pacReg01.PadLeft(12);
                                            graphics.DrawString("Código de Validação:", fonte, brush, textoX, textoY);
                                            fonte = new Font("Arial", 10, FontStyle.Bold);

                                            graphics.DrawString(pacReg01, fonte, brush, textoX, textoY + 15);

                                        }
                                        // The composed bitmap goes through the same metafile and
                                        // hex conversion, and gets the same \pict header, as
                                        // ASSINATURA.
                                        string wmfHex = Imagens.ConverterImagemParaHex(Imagens.ConverterBitmapParaWMF(newBmp));
                                        retornaCampo = "{\\pict\\wmetafile8\\picw2032\\pich1439\\picwgoal1440\\pichgoal1020\\picscalex100\\picscaley100\\blipupi120 "
                                     + wmfHex + "}";
                                    }
                                }
                                catch
                                {
                                    // Any failure while drawing or converting is reported as a
                                    // single SmartWarningException. The exception that caused it
                                    // is not attached.
                                    throw new SmartWarningException("Não foi possível gerar o QRCode da assinatura!");
                                }
                            }
                            else
                            {
                                retornaCampo = "";
                                if (dicParametros.Contains(@"\*\txfieldtext")) campoVazio = true;
                            }
                            break;
                        case "CO_ASSINATURA":
                            retornaCampo = "";
                            break;
                        case "MEDICO":
                            retornaCampo = prestador.PsvNome;
                            break;
                        case "CRM":
                            retornaCampo = prestador.PsvCrm.ToString();
                            break;
                        case "CONSELHO":
                            retornaCampo = prestador.PsvConselho;
                            break;
                    }
                }

                // A field is rewritten when it has a value, or when campoVazio asks for an
                // explicit empty result.
                if (retornaCampo != "" || campoVazio)
                {
                    string campo_ = "{\\field{\\*\\fldinst{ \\rtlch FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + campo + "}}}}{\\fldrslt{\\f1\\fs22\\cf0\\up0\\dn0 " + retornaCampo.Trim() + "}}}";

                    cabTexto = cabTexto.Replace(dicParametros, campo_);
                }
            }

            return (cabTexto);
        }

        /// <summary>
        /// Fills fields that need no patient or provider record: names for the current date, LIVRE_
        /// names and descriptor attributes named with '@'. Afterwards it strips leftover empty
        /// brace fragments from the whole text.
        /// </summary>
        public string CarregaDadosGenericosNoRtf(string cabTexto)
        {

            List<string> chamadasCampo = ObterConteudoTags(cabTexto, "{\\field");
            var txFieldDefs = ObterConteudoTags(cabTexto, "{\\txfielddef");
            foreach (var txFieldDef in txFieldDefs)
            {
                chamadasCampo.Add(txFieldDef);
            }

            foreach (var dicParametros in chamadasCampo)
            {
                string campo = BuscaCampo(dicParametros);
                string retornaCampo = "";
                // BuscaCampo returns an empty string for unrecognised groups. This guard also
                // keeps the Substring call in the default branch from running on an empty name.
                if (campo != "")
                {
                    switch (campo)
                    {
                        // The three date names print the unit's date with a two-digit year, as
                        // dd/MM/yy.
                        case "LIVRE_DATA_ATUAL":
                            retornaCampo = _fusoHorario.ObterHoraUnidade().ToString("dd/MM/yy");
                            break;
                        case "DATA_ATUAL":
                            retornaCampo = _fusoHorario.ObterHoraUnidade().ToString("dd/MM/yy");
                            break;
                        case "HOJE":
                            retornaCampo = _fusoHorario.ObterHoraUnidade().ToString("dd/MM/yy");
                            break;
                        default:
                            // A name containing LIVRE_ is written back as its own value.
                            if (campo.Contains("LIVRE_"))
                            {
                                retornaCampo = campo;
                            }
                            // Names starting with '@' are descriptor attributes. GetDescAtr splits
                            // the name into a descriptor number and an attribute number, and the
                            // lookup runs only when both are positive.
                            if (campo.Substring(0, 1) == "@")
                            {
                                var (cDsc, cAtr) = campo.GetDescAtr();
                                if (cDsc > 0 && cAtr > 0)
                                {
                                    var tAttribut = _smartDbDescritorContext.Atrs.Where(a => a.AtrDsc == cDsc && a.AtrNum == cAtr).FirstOrDefault();
                                    if (tAttribut != null)
                                    {
                                        string pattern = @"\\fldrslt\{(?:\\f\d+)?(?:\\fs\d+)?(?:\\cf\d+)?(?:\\up\d+)?(?:\\dn\d+)?\s*(.*?)\}";
                                        // For types C, F and V, a FORMTEXT field that already has
                                        // a result keeps that text. Otherwise the attribute's
                                        // trimmed AtrForm becomes the value.
                                        if (tAttribut.AtrTipo == "C" || tAttribut.AtrTipo == "F" || tAttribut.AtrTipo == "V")
                                        {
                                            Match match = Regex.Match(dicParametros, pattern);
                                            if (match.Success && dicParametros.Contains("FORMTEXT"))
                                            {
                                                retornaCampo = match.Groups[1].Value;
                                            }
                                            else
                                            {
                                                retornaCampo = tAttribut.AtrForm == null ? "" : tAttribut.AtrForm.Trim();
                                            }
                                        }
                                        else if (tAttribut.AtrTipo == "D")
                                        {
                                            // For type D, the current result is reformatted with
                                            // AtrForm as the mask through AplicarMascara. When the
                                            // mask does not fit, the raw result is kept. With no
                                            // result present, AtrForm itself is used.
                                            Match match = Regex.Match(dicParametros, pattern);
                                            if (match.Success)
                                            {
                                                retornaCampo = match.Groups[1].Value;
                                                string mascara = tAttribut.AtrForm == null ? "" : tAttribut.AtrForm.Trim();
                                                var campoTratado = AplicarMascara(retornaCampo, mascara);
                                                if (campoTratado != null) retornaCampo = campoTratado;
                                            }
                                            else
                                            {
                                                retornaCampo = tAttribut.AtrForm == null ? "" : tAttribut.AtrForm.Trim();
                                            }
                                        }
                                        else if (tAttribut.AtrForm != "CD")
                                        {
                                            // For any other type, the AtrForm text is the value
                                            // unless AtrForm is exactly CD, in which case the
                                            // value stays empty.
                                            retornaCampo = tAttribut.AtrForm == null ? "" : tAttribut.AtrForm.Trim();
                                        }
                                    }
                                }
                            }
                            break;

                    }
                }
                // Only non-empty values are written, so unmatched names and attributes that are
                // not found keep their original groups.
                if (retornaCampo != "")
                {
                    string campo_ = "{\\field{\\*\\fldinst{ \\rtlch FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname "
                        + campo + "}}}}{\\fldrslt{\\f1\\fs22\\cf0\\up0\\dn0 " + retornaCampo.Trim() + "}}}";
                    cabTexto = cabTexto.Replace(dicParametros, campo_);
                }


            }
            string padrao = @"\{\\f\d+\\fs\d+\\cf\d+\\up\d+\\dn\d+\s+\\\}\\\{\}";
            if (Regex.IsMatch(cabTexto, padrao))
            {
                cabTexto = Regex.Replace(cabTexto, padrao, "");

            }
            padrao = @"\{\\f\d+\\fs\d+\\cf\d+\\up\d+\\dn\d+\s+\\\}(\\\{)?\}";
            if (Regex.IsMatch(cabTexto, padrao))
            {
                cabTexto = Regex.Replace(cabTexto, padrao, "");

            }
            // Turns every remaining "\{}" into a single "}". This step must come last, because the
            // first pattern needs its "\{}" still present.
            padrao = @"\\\{\}";
            if (Regex.IsMatch(cabTexto, padrao))
            {
                cabTexto = Regex.Replace(cabTexto, padrao, "}");
            }
            return (cabTexto);
        }

        /// <summary>
        /// Each letter or '#' in the mask takes the next input character, and any other mask
        /// character is copied as it is. For example, "12345678" with "##.###-###" gives
        /// "12.345-678". Input beyond the mask's slots is dropped.
        /// </summary>
        public string AplicarMascara(string entrada, string mascara)
        {
            try
            {
                // Null means no masking applies: input or mask is empty, or the input is shorter
                // than the mask's slots, as with "123" and "##-##".
                if (String.IsNullOrEmpty(entrada) || String.IsNullOrEmpty(mascara))
                    return null;

                int pos = 0;
                StringBuilder resultado = new StringBuilder();

                foreach (char m in mascara)
                {
                    if (Char.IsLetter(m) || m == '#')
                    {
                        if (pos >= entrada.Length)
                            return null;

                        resultado.Append(entrada[pos]);
                        pos++;
                    }
                    else
                    {
                        resultado.Append(m);
                    }
                }
                return resultado.ToString();
            }
            catch (Exception)
            {
                // Any exception also returns null, which CarregaDadosGenericosNoRtf treats as
                // keeping the raw value.
                return null;
            }
        }
        /// <summary>
        /// Reads back the result text of a FORMTEXT field named identificador, as written by the
        /// fill methods. Returns null when no such field is found.
        /// </summary>
        public string ExtrairValorCampo(string rtf, string identificador)
        {
            string padrao = @"\{\\field.*?\\ffname " + Regex.Escape(identificador) + @".*?\\fldrslt\{.*? ([^}]+)\}\}";
            Match match = Regex.Match(rtf, padrao, RegexOptions.Singleline);

            if (match.Success && match.Groups.Count > 1)
            {
                return match.Groups[1].Value.Trim();
            }
            return null;
        }


        /// <summary>
        /// Fills descriptor entry fields. Every group whose text contains DCE- followed by digits
        /// is replaced with what BLLDescritor.ObterDce returns for that number, the patient, the
        /// request type and code, the registration time and the stay.
        /// </summary>
        public string CarregaDceRtf(string cabTexto, int pacReg, string smkTipo, string smkCod, DateTime? registroDthr, int hspNum)
        {

            List<string> chamadasCampo = ObterConteudoTags(cabTexto, "{\\field");
            var txFieldDefs = ObterConteudoTags(cabTexto, "{\\txfielddef");
            foreach (var txFieldDef in txFieldDefs)
            {
                chamadasCampo.Add(txFieldDef);
            }
            BLLDescritor _bLLDescritor = _serviceProvider.GetRequiredService<BLLDescritor>();
            foreach (var dicParametros in chamadasCampo)
            {
                if (dicParametros.Contains("DCE-"))
                {
                    // Only the first DCE number in a group is used. For example, "DCE-15" passes
                    // 15, and the rewritten field is named DCE-15.
                    Regex regex = new Regex(@"DCE-(\d+)");
                    Match match = regex.Match(dicParametros);
                    if (match.Success)
                    {
                        var retornaCampo = _bLLDescritor.ObterDce(int.Parse(match.Groups[1].Value), pacReg, smkTipo, smkCod, registroDthr, hspNum);
                        // The group is rewritten with the trimmed value whatever ObterDce returns,
                        // including an empty value.
                        string campo_ = "{\\field{\\*\\fldinst{ \\rtlch FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + match + "}}}}{\\fldrslt{\\f1\\fs22\\cf0\\up0\\dn0 " + retornaCampo.Trim() + "}}}";
                        cabTexto = cabTexto.Replace(dicParametros, campo_);
                    }
                }
            }
            return (cabTexto);
        }

        /// <summary>
        /// Fills exam request fields for the request of patient pexPac made at exactly pexDthr.
        /// With no such request the text is returned unchanged.
        /// </summary>
        public string CarregaDadosPexRtf(string rtf, int pexPac, DateTime pexDthr)
        {
            var pex = _smartDbPedidoExameContext.Pexs.Where(x => x.PexPac == pexPac && x.PexDthr == pexDthr).FirstOrDefault();

            if (pex == null)
            {
                return (rtf);
            }

            List<string> chamadasCampo = ObterConteudoTags(rtf, "{\\field");
            foreach (string txFieldDef in ObterConteudoTags(rtf, "{\\txfielddef"))
            {
                chamadasCampo.Add(txFieldDef);
            }

            foreach (var dicParametros in chamadasCampo)
            {
                var retornaCampo = "";
                Psv prestador = new Psv();
                string campo = BuscaCampo(dicParametros);
                bool campoRetorno = false;
                // Names from BuscaCampo are compared upper-cased. Names with no case here, such as
                // patient names in the same text, leave campoRetorno false and are not touched.
                switch (campo.ToUpper())
                {
                    case "MEDICO":
                        // The doctor is read from the Psvs set of the patient context, keyed by
                        // the request's PexMed. With no doctor the value stays empty, but the
                        // field is still rewritten.
                        prestador = _smartDbPacienteContext.Psvs.Where(x => x.PsvCod == pex.PexMed).FirstOrDefault();

                        if (prestador != null)
                        {
                            retornaCampo = prestador.PsvTrat + " " + prestador.PsvNome;
                        }
                        campoRetorno = true;
                        break;
                    case "CRM":
                        prestador = _smartDbPacienteContext.Psvs.Where(x => x.PsvCod == pex.PexMed).FirstOrDefault();
                        if (prestador != null)
                        {
                            retornaCampo = prestador.PsvCrm?.ToString() ?? "";
                        }
                        campoRetorno = true;
                        break;
                    case "DATA":
                        retornaCampo = pex.PexDthr.ToString("dd/MM/yyyy");
                        campoRetorno = true;
                        break;
                    case "HORA":
                        // The TimeSpan format hh is the hour of the day in two digits, so 14:05
                        // prints "14:05" and 9:05 prints "09:05".
                        retornaCampo = pex.PexDthr.TimeOfDay.ToString(@"hh\:mm");
                        campoRetorno = true;
                        break;
                    case "ESPECIALIDADE_REQ":
                        // Lists the requesting doctor's specialties with their RQE codes,
                        // including only pairs where both are non-empty. Each line ends with a
                        // newline, and Trim at write time removes the last one.
                        var lEsp = _smartDbPrestadorContext.Esps.Join(_smartDbPrestadorContext.Esms
                            , esp => esp.EspCod
                            , esm => esm.EsmEsp
                            , (esp, esm) => new { esp, esm })
                            .Where(h => h.esm.EsmMed == pex.PexMed).Select(h => new { espNome = h.esp.EspNome, esmCodRqe = h.esm.EsmCodRqe }).ToList();
                        foreach (var item in lEsp)
                        {
                            if (!item.espNome.IsNullOrEmpty() && !item.esmCodRqe.IsNullOrEmpty())
                                retornaCampo += item.espNome + " - RQE N°:" + item.esmCodRqe + "\n";
                        }
                        campoRetorno = true;
                        break;
                    case "CID":
                        retornaCampo = pex.PexCid ?? "";
                        campoRetorno = true;
                        break;
                    case "DIAGNOSTICO":
                        // The diagnosis text is the Cids name for the request's CID code, or empty
                        // when there is none.
                        retornaCampo = _smartDbPacienteContext.Cids.Where(x => x.CidCod == pex.PexCid).Select(x => x.CidNome).FirstOrDefault() ?? "";
                        campoRetorno = true;
                        break;
                    case "OBS":
                        retornaCampo = pex.PexObs;
                        campoRetorno = true;
                        break;

                }

                // campoRetorno forces the rewrite even for empty values, so recognised
                // placeholders are cleared rather than left in place.
                if (campoRetorno)
                {
                    // Null values from nullable columns become empty here so that Trim can run.
                    if (retornaCampo == null) retornaCampo = "";
                    string campo_ = "{\\field{\\*\\fldinst{ \\rtlch FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname "
                        + campo + "}}}}{\\fldrslt{\\f1\\fs22\\cf0\\up0\\dn0 " + retornaCampo.Trim() + "}}}";
                    rtf = rtf.Replace(dicParametros, campo_);
                }
            }

            return (rtf);
        }

        /// <summary>
        /// Works like the exam request method, for the Apms row matching patient apmPac, stay
        /// apmHsp and number apmNum. It offers doctor e-mail and council instead of CID, diagnosis
        /// and notes.
        /// </summary>
        public string CarregaDadosPscRtf(string rtf, int apmPac, int apmHsp, int apmNum)
        {
            var apm = _smartDbPscContext.Apms.Where(x => x.ApmPac == apmPac && x.ApmHsp == apmHsp && x.ApmNum == apmNum).FirstOrDefault();

            if (apm == null)
            {
                return (rtf);
            }

            List<string> chamadasCampo = ObterConteudoTags(rtf, "{\\field");
            foreach (string txFieldDef in ObterConteudoTags(rtf, "{\\txfielddef"))
            {
                chamadasCampo.Add(txFieldDef);
            }

            foreach (var dicParametros in chamadasCampo)
            {
                var retornaCampo = "";
                Psv prestador = new Psv();
                string campo = BuscaCampo(dicParametros);
                bool campoRetorno = false;
                switch (campo.ToUpper())
                {
                    case "MEDICO":
                        prestador = _smartDbPacienteContext.Psvs.Where(x => x.PsvCod == apm.ApmMed).FirstOrDefault();

                        if (prestador != null)
                        {
                            retornaCampo = prestador.PsvTrat + " " + prestador.PsvNome;
                        }
                        campoRetorno = true;
                        break;
                    case "MEDICO_EMAIL":
                        prestador = _smartDbPacienteContext.Psvs.Where(x => x.PsvCod == apm.ApmMed).FirstOrDefault();
                        if (prestador != null)
                        {
                            retornaCampo = prestador.PsvEmail;
                        }
                        campoRetorno = true;
                        break;
                    case "CRM":
                        prestador = _smartDbPacienteContext.Psvs.Where(x => x.PsvCod == apm.ApmMed).FirstOrDefault();
                        if (prestador != null)
                        {
                            retornaCampo = prestador.PsvCrm?.ToString() ?? "";
                        }
                        campoRetorno = true;
                        break;
                    case "DATA":
                        // ApmDthr is nullable: a missing date prints empty, and a null HORA value
                        // is turned into empty by the check further down.
                        retornaCampo = apm.ApmDthr?.ToString("dd/MM/yyyy") ?? "";
                        campoRetorno = true;
                        break;
                    case "HORA":
                        retornaCampo = apm.ApmDthr?.TimeOfDay.ToString(@"hh\:mm");
                        campoRetorno = true;
                        break;
                    case "ESPECIALIDADE_REQ":
                        var lEsp = _smartDbPrestadorContext.Esps.Join(_smartDbPrestadorContext.Esms
                            , esp => esp.EspCod
                            , esm => esm.EsmEsp
                            , (esp, esm) => new { esp, esm })
                            .Where(h => h.esm.EsmMed == apm.ApmMed).Select(h => new { espNome = h.esp.EspNome, esmCodRqe = h.esm.EsmCodRqe }).ToList();
                        foreach (var item in lEsp)
                        {
                            if (!item.espNome.IsNullOrEmpty() && !item.esmCodRqe.IsNullOrEmpty())
                                retornaCampo += item.espNome + " - RQE N°:" + item.esmCodRqe + "\n";
                        }
                        campoRetorno = true;
                        break;
                    case "CONSELHO":
                        prestador = _smartDbPacienteContext.Psvs.Where(x => x.PsvCod == apm.ApmMed).FirstOrDefault();

                        if (prestador != null)
                        {
                            retornaCampo = prestador.PsvConselho;
                        }
                        campoRetorno = true;
                        break;

                }

                if (campoRetorno)
                {
                    if (retornaCampo == null) retornaCampo = "";
                    string campo_ = "{\\field{\\*\\fldinst{ \\rtlch FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname "
                        + campo + "}}}}{\\fldrslt{\\f1\\fs22\\cf0\\up0\\dn0 " + retornaCampo.Trim() + "}}}";
                    rtf = rtf.Replace(dicParametros, campo_);
                }
            }

            return (rtf);
        }


        /// <summary>
        /// Lists the name of every field and txfielddef group, field groups first. Duplicates are
        /// kept, and unrecognised groups give empty names. Null or empty text gives an empty list.
        /// </summary>
        public List<string> ListarCampos(string rtf)
        {
            List<string> campos = new List<string>();
            if (string.IsNullOrEmpty(rtf))
            {
                return campos;
            }

            List<string> chamadasCampo = ObterConteudoTags(rtf, "{\\field");
            var txFieldDefs = ObterConteudoTags(rtf, "{\\txfielddef");
            foreach (var txFieldDef in txFieldDefs)
            {
                chamadasCampo.Add(txFieldDef);
            }

            foreach (var item in chamadasCampo)
            {
                var valorCampo = ObterNomeCampo(item);
                campos.Add(valorCampo);
            }

            return campos;
        }

        /// <summary>
        /// Maps field names to their current text. For each \field group, the first {\rtlch group
        /// inside it is stripped of RTF markup and trimmed. Only the first value of a name is kept,
        /// and groups with no name or no such inner group are skipped.
        /// </summary>
        internal Dictionary<string, string> ObterColunaRclTxt(string rtf)
        {
            Dictionary<string, string> campos = new Dictionary<string, string>();


            List<string> chamadasCampo = ObterConteudoTags(rtf, "{\\field");
            foreach (var item in chamadasCampo)
            {
                string campo = ObterNomeCampo(item);
                var listaCampos = ObterConteudoTags(item, "{\\rtlch");
                if (listaCampos.Count > 0)
                {
                    string conteudo = ObterValorCampo(listaCampos[0]);
                    if (!string.IsNullOrEmpty(campo) && !campos.ContainsKey(campo)) campos[campo] = conteudo;
                }
            }

            return campos;
        }

        /// <summary>
        /// A name that starts with '@' is taken as up to 11 characters from the first '@', fewer
        /// when the text ends sooner, with backslashes removed afterwards. An '@' at index 0 is not
        /// taken by this branch and falls through to BuscaCampo.
        /// </summary>
        private string ObterNomeCampo(string rtf)
        {
            string nomeCampo = "";
            // For example, with "ab@12\par xyz" the 11 characters from '@' are "@12\par xyz",
            // which becomes "@12par xyz" once the backslash is removed. Text after a short name is
            // carried along.
            if (rtf.IndexOf('@') > 0)
            {
                nomeCampo = rtf.Substring(rtf.IndexOf('@'), Math.Min(11, rtf.Length - rtf.IndexOf('@'))).Replace("\\", "");
            }
            else
            {
                nomeCampo = BuscaCampo(rtf);
            }

            return nomeCampo;
        }

        private string ObterValorCampo(string rtf)
        {
            // Strips RTF markup with the RemoveRtfTags extension and trims the remaining text.
            return rtf.RemoveRtfTags().Trim();
        }

        /// <summary>
        /// Returns every brace-balanced group that starts with tag, in document order.
        /// </summary>
        private List<string> ObterConteudoTags(string rtf, string tag)
        {
            List<string> tagsEncontradas = new List<string>();

            int inicio = 0;

            // The search resumes after the end of the last group found, so a tag nested inside
            // that group is not returned on its own.
            while ((inicio = rtf.IndexOf(tag, inicio)) != -1)
            {
                int contadorChave = 0;
                int fim = inicio;

                // The scan starts on the tag's own '{', so the counter is 1 after the first step.
                // The loop ends when the matching '}' brings the counter back to 0.
                do
                {
                    if (rtf[fim] == '{')
                    {
                        contadorChave++;
                    }
                    else if (rtf[fim] == '}')
                    {
                        contadorChave--;
                    }

                    fim++;
                }
                while (contadorChave > 0 && fim < rtf.Length);

                // A group still open at the end of the text is dropped. The search then continues
                // from the end of the text, which ends the outer loop.
                if (contadorChave == 0)
                {
                    string chaveEncontrada = rtf.Substring(inicio, fim - inicio);
                    tagsEncontradas.Add(chaveEncontrada);
                }

                inicio = fim;
            }

            return tagsEncontradas;
        }

        /// <summary>
        /// Any '@' in the group hands the work to ObterNomeCampo. Otherwise the first entry of
        /// campos found anywhere in the text wins, so a longer name listed before its prefix, such
        /// as OBS_PACIENTE before PACIENTE or TELEFONE2 before TELEFONE, is recognised first. No
        /// match gives an empty string.
        /// </summary>
        internal string BuscaCampo(string rtf)
        {
            if (rtf.Contains("@"))
            {
                return ObterNomeCampo(rtf);
            }

            foreach (var campo in campos)
            {
                if (rtf.Contains(campo))
                {
                    return campo;
                }

                if (campo == "LIVRE_")
                {
                    var matchResult = Regex.Match(rtf, @"LIVRE_\w+");
                    if (matchResult.Success)
                    {
                        return matchResult.Value;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Writes valor into every field or txfielddef group whose name equals campo, using the
        /// same FORMTEXT layout as the fill methods. A null or empty valor changes nothing.
        /// </summary>
        internal string SubstituirValor(string rtf, string campo, string valor)
        {
            List<string> chamadasCampo = ObterConteudoTags(rtf, "{\\field");
            var txFieldDefs = ObterConteudoTags(rtf, "{\\txfielddef");
            foreach (var txFieldDef in txFieldDefs)
            {
                chamadasCampo.Add(txFieldDef);
            }

            foreach (var dicParametros in chamadasCampo)
            {
                if (ObterNomeCampo(dicParametros) == campo && valor != null && valor != "")
                {
                    string campoSubstituicao = "{\\field{\\*\\fldinst{ \\rtlch FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + campo +
                    "}}}}{\\fldrslt{\\f1\\fs22\\cf0\\up0\\dn0 " + valor.Trim() + "}}}";
                    rtf = rtf.Replace(dicParametros, campoSubstituicao);
                }
            }

            return rtf;
        }

        /// <summary>
        /// Works like SubstituirValor but also writes empty values, which clears the matching
        /// placeholders. valor is trimmed, so it has to be non-null.
        /// </summary>
        internal string SubstituirValorVazio(string rtf, string campo, string valor)
        {
            List<string> chamadasCampo = ObterConteudoTags(rtf, "{\\field");
            var txFieldDefs = ObterConteudoTags(rtf, "{\\txfielddef");
            foreach (var txFieldDef in txFieldDefs)
            {
                chamadasCampo.Add(txFieldDef);
            }

            foreach (var dicParametros in chamadasCampo)
            {
                if (ObterNomeCampo(dicParametros) == campo)
                {
                    string campoSubstituicao = "{\\field{\\*\\fldinst{ \\rtlch FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + campo +
                    "}}}}{\\fldrslt{\\f1\\fs22\\cf0\\up0\\dn0 " + valor.Trim() + "}}}";
                    rtf = rtf.Replace(dicParametros, campoSubstituicao);
                }
            }

            return rtf;
        }
    }
}
