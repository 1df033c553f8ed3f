using Smart.Application.DTO;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.UTIL;
using Smart.Domain.Entities;
using Smart.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Smart.Application.ServiceUtil
{
    public class RTF
    {
        private readonly FusoHorario _fusoHorario;
        private readonly Ini _ini;
        private readonly IRtfRepository _rtfRepository;
        private readonly IFilaEsperaRepository _filaEsperaRepository;
        private readonly IPrestadorServicoRepository _prestadorServicoRepository;
        private readonly IDescritorRepository _descritorRepository;
        private readonly IRegistroClinicoRepository _registroClinicoRepository;

        public RTF(IRtfRepository rtfRepository, IFilaEsperaRepository filaEsperaRepository, IPrestadorServicoRepository prestadorServicoRepository, IDescritorRepository descritorRepository, IRegistroClinicoRepository registroClinicoRepository
            , FusoHorario fusoHorario, Ini ini)
        {
            _rtfRepository = rtfRepository;
            _filaEsperaRepository = filaEsperaRepository;
            _prestadorServicoRepository = prestadorServicoRepository;
            _descritorRepository = descritorRepository;
            _registroClinicoRepository = registroClinicoRepository;
            _fusoHorario = fusoHorario;
            _ini = ini;
        }

        public async Task<string> CarregaDadosPacienteNoRtf(string rtf, int pacReg)
        {
            Pac? pac = await _rtfRepository.GetPac(pacReg) ?? throw new SmartWarningException("Paciente não encontrado.");

            Pdc pdc = await _rtfRepository.GetPdc(pacReg);
            string pacCidNome = await _rtfRepository.GetCidadeNome(pac.PacCdeCod);

            DateTime dthrFim = await _fusoHorario.ObterHoraUnidade();
            DateTime dthrIni = dthrFim;

            Fle flePaciente = null;
            (dthrIni, dthrFim) = await _filaEsperaRepository.DefinirPeriodoFila("999", dthrIni, dthrFim);
            flePaciente = await _rtfRepository.GetFle(pacReg, dthrIni, dthrFim);

            // Plain fields and FORMDROPDOWN fields are collected together so both kinds go through
            // the same switch and the same replace-or-remove step.
            List<string> lista = RtfUtil.ObterConteudoTags(rtf, "{\\field");
            List<string>? listaTemp = RtfUtil.ObterConteudoTags(rtf, "{\\txfielddef"); //Campos FORMDROPDOWN
            lista.AddRange(listaTemp);

            foreach (string fldInstTexto in lista)
            {
                string dados = "";
                string ffName = RtfUtil.BuscaCampo(fldInstTexto);

                // Fields named like "@12#3" are descriptor attribute fields; they are left
                // untouched here and filled by CarregaDadosGenericosNoRtf.
                if (Regex.IsMatch(ffName, @"^@\d+#\d+"))
                {
                    continue;
                }

                switch (ffName)
                {
                    //Pesquisa na tabela pac
                    case "PACIENTE":
                    case "NOME_DO_PACIENTE":
                        dados = pac.PacNome;
                        break;
                    case "REGISTRO":
                        dados = pac.PacReg.ToString();
                        break;
                    case "PRONTUARIO":
                        dados = pac.PacPront.ToString();
                        break;
                    case "CONVENIO":
                        var cnv = await _rtfRepository.GetCnv(pac.PacCnv);
                        dados = cnv?.CnvNome ?? "";
                        break;
                    case "CONVENIO_EMPRESA":
                        dados = await _rtfRepository.GetCnvEmp(pac.PacCnv) ?? "";
                        break;
                    case "OCUPACAO":
                        dados = (await _rtfRepository.GetProfissao(pac.PacProCodOcup.GetValueOrDefault()))?.ProNome ?? "";
                        break;
                    case "RG_ORGAO":
                        dados = pac.PacNumrgOrg + pac.PacNumrgUf;
                        break;
                    case "ENDERECO":
                        dados = pac.PacEnd;
                        break;
                    case "NOME_SOCIAL":
                        dados = pac.PacNomeSocial;
                        break;
                    case "INTERN_DIAS":
                    case "INTERN_ADMISSAO":
                        Hsp? hsp = await _rtfRepository.GetHspNaoAberto(pac.PacReg);
                        if (hsp != null)
                        {
                            if (ffName == "INTERN_ADMISSAO")
                            {
                                dados = hsp.HspDthre.ToString("dd/MM/yyyy");
                            }
                            else
                            {
                                // Days in hospital counts whole elapsed days only: admitted 10:00
                                // on day 1 and read at 09:00 on day 3 gives 1.
                                dados = ((await _fusoHorario.ObterHoraUnidade()) - hsp.HspDthre).Days.ToString();
                            }
                        }
                        else
                        {
                            dados = "";
                        }
                        break;
                    case "COMPLEMENTO_EXTRA":
                        dados = pac.PacCompExtra ?? "";
                        break;
                    case "RG":
                        // Short or blank RG values made only of digits are formatted with digit
                        // placeholders; any other short value is shown trimmed as stored.
                        if(string.IsNullOrWhiteSpace(pac.PacNumrg) || pac.PacNumrg.Trim().Length <= 10)
                        {
                            dados = ulong.TryParse(pac.PacNumrg?.Trim(), out ulong res) ? res.ToString("######## ##").Trim() : (pac.PacNumrg?.Trim() ?? "");
                        }
                        else
                        {
                            dados = pac.PacNumrg.Trim();
                        }
                        break;
                    case "UF":
                    case "ESTADO":
                        dados = pac.PacUf;
                        break;
                    case "CPF":
                        // Only the digits of the CPF are used and a missing CPF leaves the field
                        // empty; an 11-digit value such as 12345678901 prints as 123.456.789-01.
                        string cpfDigitos = Regex.Replace(pac.PacNumcpf ?? "", @"\D", "");
                        dados = ulong.TryParse(cpfDigitos, out ulong res1) ? res1.ToString(@"000\.000\.000\-00") : "";
                        break;
                    case "CEP":
                        dados = pac.PacCep;
                        break;

                    case "ENDERECO_NUM":
                        dados = pac.PacEndNum.ToString();
                        break;
                    case "COMPLEMENTO":
                        dados = pac.PacComp;
                        break;
                    case "TELEFONE":
                        dados = pac.PacFone ?? "(00) 0 0000-0000";
                        break;
                    case "FONE_COMERCIAL":
                        dados = pac.PacFone2;
                        break;
                    case "RAMAL":
                        dados = pac.PacRamal;
                        break;
                    case "NOME_DA_MAE":
                        dados = pac.PacNomeMae;
                        break;
                    case "MATRICULA":
                        dados = pac.PacMatrEmp;
                        break;
                    case "PLANO":
                        dados = string.IsNullOrEmpty(pac.PacPlnCod) ? "" : pac.PacPlnCod;
                        break;
                    case "CIDADE":
                        dados = pacCidNome;
                        break;
                    case "GRUPO_SANGUINEO":
                        dados = pac.PacAborh;
                        break;
                    case "TITULAR":
                        dados = pac.PacTit;
                        break;
                    case "ESTADO_CIVIL":
                        switch (pac.PacEstCivil)
                        {
                            case "S":
                                dados = "Solteiro(a)";
                                break;
                            case "C":
                                dados = "Casado(a)";
                                break;
                            case "V":
                                dados = "Viúvo(a)";
                                break;
                            case "D":
                                dados = "Desquitado(a)";
                                break;
                            case "I":
                                dados = "Divorciado(a)";
                                break;
                            default:
                                dados = "";
                                break;
                        }
                        break;
                    case "SEXO":
                        switch (pac.PacSexo)
                        {
                            case "M":
                                dados = "Masculino";
                                break;
                            case "F":
                                dados = "Feminino";
                                break;
                            default:
                                dados = "";
                                break;
                        }
                        break;
                    case "DT_NASC":
                    case "DATA_DE_NASCIMENTO":
                    case "NASC":
                        dados = pac.PacNasc?.ToString("dd/MM/yyyy");
                        break;
                    case "DT_REG":
                        dados = pac.PacDreg.ToString("dd/MM/yyyy");
                        break;
                    case "IDADE":
                        // A missing birth date is treated as 1900-01-01 here, but as
                        // DateTime.MinValue for IDADE_EXTENSO.
                        dados = Idade.CalcularIdade(pac.PacNasc ?? Convert.ToDateTime("1900-01-01")).ToString();
                        break;

                    case "IDADE_EXTENSO": //Idade por extenso (ex: 3 anos e 1 mes)
                        dados = Idade.IdadePorExtenso(pac.PacNasc ?? DateTime.MinValue);
                        break;

                    case "PESO":
                        dados = pac.PacPeso.ToString();
                        break;
                    case "ALTURA":
                        dados = pac.PacAlt.ToString();
                        break;
                    case "SUPERF_CORPO":
                        var bsa = SuperficieCorporea.CalcularBSA(Convert.ToDouble(pac.PacAlt), Convert.ToDouble(pac.PacPeso));
                        dados = bsa.ToString();
                        break;

                    case "COR":
                        dados = pdc?.PdcCor ?? "";
                        break;
                    case "OBS_PACIENTE":
                        dados = pac.PacObs;
                        break;
                    case "RELIGIAO":
                        dados = pdc?.PdcReligiao ?? "";
                        break;
                    case "NATURALIDADE":
                        dados = pdc?.PdcNaturalidade ?? "";
                        if (!string.IsNullOrEmpty(pdc?.PdcNaturalidadeUf))
                        {
                            dados += $" - {pdc.PdcNaturalidadeUf}";
                        }
                        break;
                    case "PROFISSAO":
                        dados = (await _rtfRepository.GetProfissao(pac.PacProCod.GetValueOrDefault()))?.ProNome ?? "";
                        break;
                    case "NOME_DO_PAI":
                        dados = pdc?.PdcNomePai ?? "";
                        break;
                    case "GRAU_DE_INSTRUC":
                        dados = pdc?.PdcGrauInstr ?? "";
                        break;

                    case "CID_PAC":
                    case "CID":
                    case "CID_COD":
                    case "CID_NOME":
                        var cid = await _rtfRepository.GetCidP(pac.PacReg);
                        // "C.I.D" is the text shown when the patient has no CID record; with a
                        // record, the three code names show PacDiagCid rather than a value from
                        // the record.
                        dados = "C.I.D";
                        if (cid != null)
                        {
                            switch (ffName)
                            {
                                case "CID_PAC":
                                case "CID":
                                case "CID_COD":
                                    dados = pac.PacDiagCid;
                                    break;
                                case "CID_NOME":
                                    dados = cid.CidNome;
                                    break;
                            }
                        }
                        break;


                    case "DT_FILA_INICIO":
                        if (flePaciente != null)
                        {
                            dados = flePaciente.FleDthrChegada.ToString();
                        }
                        break;
                    case "DT_FILA_FIM":
                        if (flePaciente != null)
                        {
                            dados = flePaciente.FleDthrFinal.ToString();
                        }
                        break;

                    case "TRAT_NUMERO":
                        Hsp? hspAtivo = await _rtfRepository.GetHspInt(pac.PacReg);
                        // "0" is never empty, so TRAT_NUMERO is always written and never removed.
                        dados = hspAtivo != null ? hspAtivo.HspNum.ToString() : "0";
                        break;

                    case "ACOMPANHANTE":
                        Acp? acp = await _rtfRepository.GetAcp(pacReg, dthrIni, dthrFim);
                        dados = acp != null ? acp.AcpNome : "";
                        break;
                    default:
                        dados = "";
                        break;
                }

                int iPosCampo = rtf.IndexOf(fldInstTexto);

                if (!string.IsNullOrEmpty(dados))
                {
                    string fldinst = RtfUtil.ExtrairFormatacaoFldrslt(fldInstTexto);
                    // The field is rebuilt as a FORMTEXT form field that keeps the ffname and the
                    // original fldrslt formatting, so later passes can still find it by name.
                    // string.Replace changes every identical copy of the field text, not just the
                    // first.
                    string novoCampo = $@"{{\field{{\*\fldinst{{ \rtlch FORMTEXT}}{{\formfield{{\fftype0\fftypetxt0{{\ffname {ffName}}}}}}}}}{{\fldrslt{{{fldinst} {dados.Trim()}}}}}}}";
                    rtf = rtf.Replace(fldInstTexto, novoCampo);
                }
                else
                {
                    //Não existe informação para o campo, removemos opcional.
                    (string, int, int) resultado = RtfUtil.TirarChavesOpcional(rtf, iPosCampo);
                    rtf = resultado.Item1;
                }
            }

            return rtf;
        }

        /// <summary>
        /// Fills provider (logged-in user) fields in a header or footer; if the login matches no
        /// provider, the text is returned unchanged with fields still in place.
        /// </summary>
        public async Task<string> CarregaDadosPrestadorNoRtf(string cabTexto, string usuario, int pacReg = 0, bool sign = false, string sHash = "", string sCdgChaveQrCode = "")
        {
            Psv? prestador = await _rtfRepository.GetPsvLogin(usuario);
            if (prestador != null)
            {
                List<string> lista = RtfUtil.ObterConteudoTags(cabTexto, "{\\field");
                List<string>? listaTemp = RtfUtil.ObterConteudoTags(cabTexto, "{\\txfielddef");
                lista.AddRange(listaTemp);

                foreach (string fldInstTexto in lista)
                {

                    string dados = "";
                    string ffName = RtfUtil.BuscaCampo(fldInstTexto);


                    // forcaRepl writes an empty field instead of removing it; it is only set for
                    // unsigned signature fields that carry txfieldtext, so the field stays in the
                    // template.
                    bool forcaRepl = false;

                    switch (ffName)
                    {
                        case "MEDICO":
                            dados = prestador.PsvNome;
                            break;
                        case "TRAT_MEDICO":
                            dados = prestador.PsvTrat ?? "";
                            break;
                        case "MEDICO_TRAT":
                            {
                                string nomeCompleto = string.IsNullOrEmpty(prestador.PsvTrat)
                                    ? prestador.PsvNome
                                    : prestador.PsvTrat + " " + prestador.PsvNome;
                                dados = nomeCompleto;
                                break;
                            }
                        case "MEDICO_CPF":
                        case "CPF_MEDICO":
                            dados = prestador.PsvCpf ?? "";
                            break;
                        case "CRM":
                            dados = prestador.PsvCrm.ToString();
                            break;
                        case "CRM_UF":
                        case "CRM_COMPLETO":
                            dados = prestador.PsvCrm + "/" + prestador.PsvUf;

                            break;
                        case "UF_CRM":
                            dados = prestador.PsvUf ?? "";

                            break;
                        case "CONSELHO":
                            dados = prestador.PsvConselho;

                            break;
                        case "LIBTEC_NOME_PROF":
                            dados = prestador.PsvNome;
                            break;
                        case "LIBTEC_CONSELHO":
                            dados = prestador.PsvConselho ?? "";
                            break;
                        case "LIBTEC_NUM_CR":
                            dados = prestador.PsvCrm?.ToString() ?? "";
                            break;
                        case "LIBTEC_UF_CR":
                            dados = prestador.PsvUf ?? "";
                            break;
                        case "CO_ASSINATURA":
                            dados = "";
                            break;
                        //Prestador
                        case "ESPECIALIDADE_RQE":

                            List<DTOEspecialidadeMedica> lstEspecialidade = await _prestadorServicoRepository.BuscarEspecialidade(prestador.PsvCod);
                            foreach (DTOEspecialidadeMedica itemEspecialidade in lstEspecialidade)
                            {
                                if (dados != "")
                                {
                                    // "\n" is used instead of \par because \par would be inserted
                                    // into the field result and printed as literal text.
                                    dados += "\n"; //Essa quebra de linha ficou datada na impressão, se mudar para \par, vai aparecer a tag do rtf
                                }
                                dados += $"{itemEspecialidade.EspNome} - {itemEspecialidade.EsmCodRqe}";
                            }
                            break;
                        case "ASSINATURA":
                            Img? image = await _rtfRepository.GetImg(prestador.PsvImgCodAssinat.GetValueOrDefault());

                            if (image != null)
                            {
                                string img = Imagens.ConverterImagemParaHex(Imagens.ConverterParaWMF(image.ImgImagem));
                                // The signature image is converted to a WMF and embedded as hex in
                                // a \pict group; the picture dimensions are fixed whatever the
                                // image size.
                                dados = @"{\pict" + Imagens.TipoPictMetafile + @"\picw2032\pich1439\picwgoal1440\pichgoal1020\picscalex100\picscaley100\blipupi120 " + img + "}";
                            }
                            break;
                        case "ASS_ELETRONICA":
                            dados = "";
                            forcaRepl = false;
                            if (sign)
                            {


                                string Resource = await _ini.GetIni("CONSULT", "ASS_CD_TXT", "");

                                // When no ASS_CD_TXT text is configured, a default text is built;
                                // the CRM is added only when the council is empty or "CRM" and the
                                // number is positive.
                                if (Resource == "" || Resource == null)
                                {
                                    Resource = "Este documento foi assinado digitalmente, ";
                                    Resource += @"conforme Medida Provisória Nº 2.200-2 de 24/08/2001. \par ";
                                    Resource += "Nome do profissional: " + prestador.PsvNome + ". ";
                                    if (string.IsNullOrEmpty(prestador.PsvConselho) || prestador.PsvConselho == "CRM")
                                    {
                                        if (prestador.PsvCrm > 0)
                                        {
                                            Resource += "CRM: " + prestador.PsvCrm.ToString();
                                            Resource += ". ";
                                        }
                                    }
                                    Resource += "Data e Hora: " + (await _fusoHorario.ObterHoraUnidade()).ToString("dd/MM/yyyy HH:mm:ss") + ". ";
                                }

                                // Each check is made on the upper-cased text and Replace ignores
                                // case, so a lower-case token such as "@cpf;" is replaced too.
                                while (Resource.ToUpper().Contains("@CPF;"))
                                    Resource = Resource.Replace("@CPF;", prestador.PsvCpf, StringComparison.OrdinalIgnoreCase);

                                while (Resource.ToUpper().Contains("@NOME;"))
                                    Resource = Resource.Replace("@NOME;", prestador.PsvNome.Trim(), StringComparison.OrdinalIgnoreCase);

                                while (Resource.ToUpper().Contains("@CONSELHO;"))
                                    Resource = Resource.Replace("@CONSELHO;", prestador.PsvConselho, StringComparison.OrdinalIgnoreCase);

                                while (Resource.ToUpper().Contains("@CRM;"))
                                    Resource = Resource.Replace("@CRM;", prestador.PsvCrm.ToString(), StringComparison.OrdinalIgnoreCase);

                                DateTime dataAtual = (await _fusoHorario.ObterHoraUnidade());

                                string dah_dataext = dataAtual.ToString("dd/MM/yyyy HH:mm:ss");
                                // @DATA; becomes time, UTC offset and date; for example 14:30 with
                                // offset -3 gives "14:30 -3:00 de 05/06/2024".
                                while (Resource.ToUpper().Contains("@DATA;"))
                                {
                                    dah_dataext = dataAtual.ToString("dd/MM/yyyy HH:mm:ss");
                                    string hora_prev_10_min = dataAtual.ToString("HH:mm");
                                    decimal fusHorario = await _fusoHorario.ObterUtc();
                                    dah_dataext = hora_prev_10_min + " " + fusHorario.ToString() + ":00 de " + dataAtual.ToString("dd/MM/yyyy");
                                    Resource = Resource.Replace("@DATA;", dah_dataext, StringComparison.OrdinalIgnoreCase);
                                }


                                // The hash is required only when the text uses @HASH;; a missing
                                // hash then stops the whole fill with a warning.
                                if (Resource.ToUpper().Contains("@HASH;"))
                                {
                                    if (string.IsNullOrEmpty(sHash))
                                    {
                                        throw new SmartWarningException("Não foi possível encontrar o Hash da assinatura!");
                                    }
                                    while (Resource.ToUpper().Contains("@HASH;"))
                                        Resource = Resource.Replace("@HASH;", sHash, StringComparison.OrdinalIgnoreCase);
                                }

                                dados = Resource;
                            }
                            else
                            {
                                dados = "";
                                if (fldInstTexto.Contains(@"\*\txfieldtext"))
                                {
                                    forcaRepl = true;
                                }
                            }
                            break;

                        case "QRCODE_ASS_DIGITAL_ITI":
                            dados = "";
                            forcaRepl = false;
                            if (sign)
                            {
                                string urlQrCode = await _ini.GetIni("SMART", "URL_QRCODE");

                                if (string.IsNullOrEmpty(urlQrCode))
                                {
                                    throw new SmartWarningException("Não foi configurado a URL, favor configurar em [SMART] chave URL_QRCODE.");
                                }
                                // The QR code content is the configured base URL followed by the
                                // validation key passed in.
                                sCdgChaveQrCode = urlQrCode + sCdgChaveQrCode;

                                try
                                {
                                    var barcodeOptions = new ZXing.Common.EncodingOptions
                                    {
                                        Height = 110,
                                        Width = 110,
                                        Margin = 0
                                    };

                                    var writer = new ZXing.BarcodeWriter<SkiaSharp.SKBitmap>
                                    {
                                        Format = ZXing.BarcodeFormat.QR_CODE,
                                        Options = barcodeOptions,
                                        Renderer = new ZXing.SkiaSharp.Rendering.SKBitmapRenderer()
                                    };
                                    using (SkiaSharp.SKBitmap qrBitmap = writer.Write(sCdgChaveQrCode))
                                    using (SkiaSharp.SKSurface surface = SkiaSharp.SKSurface.Create(new SkiaSharp.SKImageInfo(110, 150, SkiaSharp.SKColorType.Bgra8888)))
                                    {
                                        SkiaSharp.SKCanvas canvas = surface.Canvas;
                                        canvas.Clear(SkiaSharp.SKColors.White);
                                        canvas.DrawBitmap(qrBitmap, 0, 0);

                                        // The text is placed on baselines below the QR code: the
                                        // caption at 110+5+8=123 and the code at 123+15+10=148,
                                        // just inside the 150-pixel height.
                                        float startTextY = qrBitmap.Height + 5;

                                        using (var paint = new SkiaSharp.SKPaint
                                        {
                                            Color = SkiaSharp.SKColors.Black,
                                            IsAntialias = true,
                                            TextSize = 8,
                                            Typeface = SkiaSharp.SKTypeface.FromFamilyName("Arial") ?? SkiaSharp.SKTypeface.Default
                                        })
                                        {
                                            canvas.DrawText("Código de Validação:", 0, startTextY + paint.TextSize, paint);

                                            using (var paintCodigo = new SkiaSharp.SKPaint
                                            {
                                                Color = SkiaSharp.SKColors.Black,
                                                IsAntialias = true,
                                                TextSize = 10,
                                                FakeBoldText = true,
                                                Typeface = SkiaSharp.SKTypeface.FromFamilyName("Arial", SkiaSharp.SKFontStyle.Bold) ?? SkiaSharp.SKTypeface.Default
                                            })
                                            {
                                                var pacRegFormatado = pacReg.ToString().PadLeft(12);
                                                canvas.DrawText(pacRegFormatado, 0, startTextY + paint.TextSize + 15 + paintCodigo.TextSize, paintCodigo);

                                                canvas.Flush();
                                                using (SkiaSharp.SKImage imagemQr = surface.Snapshot())
                                                using (SkiaSharp.SKData data = imagemQr.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
                                                {
                                                    string resultado = Imagens.ConverterImagemParaHex(Imagens.ConverterParaWMF(data.ToArray()));
                                                    dados = @"{\pict" + Imagens.TipoPictMetafile + @"\picw2032\pich1439\picwgoal1440\pichgoal1020\picscalex100\picscaley100\blipupi120 " + resultado + "}";
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any rendering failure is turned into a warning that includes
                                    // the message and stack trace, which stops the signed document
                                    // from being produced.
                                    throw new SmartWarningException($"Não foi possível gerar o QRCode da assinatura! - {ex.Message} - {ex.StackTrace}");
                                }
                            }
                            else
                            {
                                dados = "";
                                if (fldInstTexto.Contains(@"\*\txfieldtext"))
                                {
                                    forcaRepl = true;
                                }
                            }
                            break;
                        default:
                            dados = "";
                            break;
                    }

                    int iPosCampo = cabTexto.IndexOf(fldInstTexto);
                    // An empty value with forcaRepl still writes the field, so a signature field
                    // made with txfieldtext stays in an unsigned document.
                    if (dados != "" || forcaRepl)
                    {
                        string fldinst = RtfUtil.ExtrairFormatacaoFldrslt(fldInstTexto);
                        string novoCampo = @"{\field{\*\fldinst{ \rtlch FORMTEXT}{\formfield{\fftype0\fftypetxt0{\ffname " + ffName + @"}}}}{\fldrslt{" + fldinst + " " + dados.Trim() + @"}}}";
                        cabTexto = cabTexto.Replace(fldInstTexto, novoCampo);
                    }
                    else
                    {
                        //Não existe informação para o campo, removemos campo.
                        (string, int, int) resultado = RtfUtil.TirarChavesOpcional(cabTexto, iPosCampo);
                        cabTexto = resultado.Item1;
                    }

                }
            }

            return cabTexto;
        }

        /// <summary>
        /// Returns an RTF \pict group for the logo, or null when the source is missing, empty or
        /// cannot be read; both parameters are ignored.
        /// </summary>
        public async Task<string> ObterLogoRtfAsync(int? pac, int? setor)
        {
            try
            {
                string origem = @"C:\SMART\LOGO.BMP";

                if (string.IsNullOrEmpty(origem))
                    return null;

                byte[] bytes;

                // An "http" source is downloaded; anything else is read as a local file path.
                if (origem.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    using (var http = new HttpClient())
                        bytes = await http.GetByteArrayAsync(origem);
                }
                else
                {
                    if (!System.IO.File.Exists(origem))
                        return null;

                    bytes = await System.IO.File.ReadAllBytesAsync(origem);
                }

                if (bytes == null || bytes.Length == 0)
                    return null;

                StringBuilder sb = new StringBuilder(bytes.Length * 2);
                int inicio = bytes.Length > 14 && bytes[0] == (byte)'B' && bytes[1] == (byte)'M' ? 14 : 0;
                for (int i = inicio; i < bytes.Length; i++)
                    sb.AppendFormat("{0:x2}", bytes[i]);

                // The picture type comes from the file extension; anything but png/jpg/jpeg is
                // written as \dibitmap0, and the bytes are embedded as read, less any BMP file header.
                string tipo = origem.ToLower().EndsWith(".png") ? @"\pngblip" :
                              origem.ToLower().EndsWith(".jpg") || origem.ToLower().EndsWith(".jpeg") ? @"\jpegblip" :
                              @"\dibitmap0";

                // IMPORTANTE: RTF hex continuous string. Não adicione \par no meio.
                return $@"{{\pict{tipo}\picwgoal2000\pichgoal1000 {sb.ToString()}}}";
            }
            catch
            {
                return null;
            }
        }

        public async Task<string> CarregaDadosGenericosNoRtf(string cabTexto)
        {
            List<string>? lista = RtfUtil.ObterConteudoTags(cabTexto, "{\\field");
            List<string>? listaTemp = RtfUtil.ObterConteudoTags(cabTexto, "{\\txfielddef");
            lista.AddRange(listaTemp);
            foreach (string fieldTexto in lista)
            {
                string dados = "";
                string ffName = RtfUtil.BuscaCampo(fieldTexto);
                // "@n#n" names are descriptor attribute fields, which the patient pass leaves for
                // this one to fill.
                if (ffName != "")
                {
                    if (ffName == "LOGOTIPO")
                    {
                        string logoRtf = await ObterLogoRtfAsync(null, null);
                        if (!string.IsNullOrEmpty(logoRtf))
                        {
                            cabTexto = cabTexto?.Replace(fieldTexto, logoRtf);
                            // When the logo is missing, this continue is skipped and the code
                            // falls through with empty data, so the field is removed.
                            continue;
                        }
                    }
                    else if (ffName == "LIVRE_DATA_ATUAL" || ffName == "DATA_ATUAL" || ffName == "HOJE")
                    {
                        dados = (await _fusoHorario.ObterHoraUnidade()).ToString("dd/MM/yy");
                    }
                    else if (ffName == "LIVRE_HORA_ATUAL" || ffName == "HORA_ATUAL")
                    {
                        dados = (await _fusoHorario.ObterHoraUnidade()).ToString("HH:mm");
                    }
                    else
                    {

                        if (ffName.Contains("LIVRE_"))
                        {
                            // LIVRE_ fields show their own name as text, so they are kept visible
                            // in the document.
                            dados = ffName;
                        }


                        // An empty ffName never gets here, so Substring(0, 1) cannot fail.
                        if (ffName.Substring(0, 1) == "@") //Preenche conforme atributo de resultado
                        {

                            var (DscCod, AtrNum) = Smart.Application.UTIL.Descritor.GetDescAtr(ffName);

                            if (DscCod > 0 && AtrNum > 0)
                            {
                                Atr? atr = await _rtfRepository.GetAtr(DscCod, AtrNum);
                                if (atr != null)
                                {
                                    // Captures the fldrslt text after any optional font, size,
                                    // colour or up/down formatting codes; the lazy group stops at
                                    // the first closing brace.
                                    const string patFldrslt = @"\\fldrslt\{(?:\\f\d+)?(?:\\fs\d+)?(?:\\cf\d+)?(?:\\up\d+)?(?:\\dn\d+)?\s*(.*?)\}";
                                    const string patHex = @"\\txfielddata\s+([0-9A-Fa-f]+)";
                                    if (atr.AtrTipo == "C" || atr.AtrTipo == "F" || atr.AtrTipo == "V")
                                    {
                                        var mFld = Regex.Match(fieldTexto, patFldrslt);
                                        var mHex = Regex.Match(fieldTexto, patHex);
                                        string cValue = string.Empty;
                                        // A filled text field keeps what the user typed; a
                                        // drop-down keeps its hex-encoded txfielddata; otherwise
                                        // the attribute's default form is used.
                                        if (mFld.Success && fieldTexto.Contains("FORMTEXT")) //preenchimento, pega o conteúdo preenchido do fldrslt
                                        {
                                            cValue = mFld.Groups[1].Value;
                                            dados = cValue;
                                        }
                                        else if (mHex.Success) //combo box, pega o conteúdo de txfielddata
                                        {
                                            cValue = Smart.Util.Texto.ConvertHexadecimalString(mHex.Groups[1].Value);
                                            dados = cValue;
                                        }
                                        else
                                        {
                                            dados = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                        }

                                        // If the value is still the raw "{@dsc#nnT}" placeholder
                                        // (number padded to two digits), it is shown as "#######";
                                        // a date placeholder becomes "00/00/00".
                                        if (dados == "{@" + atr.AtrDsc.ToString() + "#" + atr.AtrNum.ToString("D2") + atr.AtrTipo + "}")
                                            dados = "#######";
                                    }
                                    else if (atr.AtrTipo == "D")
                                    {
                                        var mFld = Regex.Match(fieldTexto, patFldrslt);
                                        var mHex = Regex.Match(fieldTexto, patHex);
                                        string? raw = string.Empty;
                                        if (mFld.Success)
                                        {
                                            raw = mFld.Groups[1].Value;
                                        }

                                        // For dates, txfielddata takes precedence over fldrslt
                                        // when both are present.
                                        if (mHex.Success)
                                        {
                                            raw = Smart.Util.Texto.ConvertHexadecimalString(mHex.Groups[1].Value);
                                        }

                                        if (raw == "{@" + atr.AtrDsc.ToString() + "#" + atr.AtrNum.ToString("D2") + atr.AtrTipo + "}")
                                            raw = "00/00/00";



                                        if (!string.IsNullOrEmpty(raw))
                                        {
                                            dados = raw;
                                            string mascara = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                            string? formatado = RtfUtil.AplicarMascara(dados, mascara);
                                            if (formatado != null)
                                            {
                                                dados = formatado;
                                            }
                                        }
                                        else
                                        {
                                            dados = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                        }
                                    }
                                    else if (atr.AtrForm != "CD")
                                    {
                                        dados = atr.AtrForm == null ? "" : atr.AtrForm.Trim();
                                    }
                                    //Não existe para o tipo num
                                }
                            }
                        }

                    }

                    int iPosCampo = cabTexto?.IndexOf(fieldTexto) ?? -1;

                    if (dados != "")
                    {
                        string fldinst = RtfUtil.ExtrairFormatacaoFldrslt(fieldTexto);
                        string novoCampo = @"{\field{\*\fldinst{ \rtlch FORMTEXT}{\formfield{\fftype0\fftypetxt0{\ffname " + ffName + @"}}}}{\fldrslt{" + fldinst + " " + dados.Trim() + @"}}}";
                        cabTexto = cabTexto?.Replace(fieldTexto, novoCampo);
                    }
                    else if (iPosCampo >= 0 && cabTexto != null)
                    {
                        //Não existe informação para o campo, removemos opcional.
                        var resultado = RtfUtil.TirarChavesOpcional(cabTexto, iPosCampo);
                        cabTexto = resultado.Item1;
                    }

                }


            }

            // These clean up brace pieces left after fields are removed: the first two drop empty
            // formatted groups, and the third turns the remaining "\{}" into a closing brace.
            cabTexto = Regex.Replace(cabTexto, @"\{\\f\d+\\fs\d+\\cf\d+\\up\d+\\dn\d+\s+\\\}\\\{\}", "");
            cabTexto = Regex.Replace(cabTexto, @"\{\\f\d+\\fs\d+\\cf\d+\\up\d+\\dn\d+\s+\\\}(\\\{)?\}", "");
            cabTexto = Regex.Replace(cabTexto, @"\\\{\}", "}");

            return cabTexto;
        }

        /// <summary>
        /// Fills "DCE-n" fields with descriptor text for the given record; n is the descriptor
        /// code, and an empty result removes the field.
        /// </summary>
        public async Task<string> CarregaDceRtf(string cabTexto, int pacReg, string smkTipo, string smkCod, DateTime? registroDthr, int hspNum)
        {
            List<string>? lista = RtfUtil.ObterConteudoTags(cabTexto, @"{\field");
            List<string>? listaTemp = RtfUtil.ObterConteudoTags(cabTexto, @"{\txfielddef"); //Campos FORMDROPDOWN
            lista.AddRange(listaTemp);
            foreach (string texto in lista)
            {
                if (texto.Contains("DCE-"))
                {
                    Regex correspondencia = new Regex(@"DCE-(\d+)");
                    Match match = correspondencia.Match(texto);

                    if (match.Success)
                    {
                        int dscCod = int.Parse(match.Groups[1].Value);
                        string? dce = await _descritorRepository.ObterDce(dscCod, pacReg, smkTipo, smkCod, registroDthr, hspNum);
                        int posFld = cabTexto.IndexOf(texto);
                        if (!string.IsNullOrEmpty(dce))
                        {
                            string fldinst = RtfUtil.ExtrairFormatacaoFldrslt(texto);
                            // The ffname used is the matched text "DCE-n" (Match.ToString), not
                            // the full field name.
                            string novoCampo = @"{\field{\*\fldinst{ \rtlch FORMTEXT}{\formfield{\fftype0\fftypetxt0{\ffname " + match + @"}}}}{\fldrslt{" + fldinst + " " + dce.Trim() + @"}}}";
                            cabTexto = cabTexto.Replace(texto, novoCampo);
                        }
                        else
                        {
                            string novoCampo = RtfUtil.TirarChavesOpcional(cabTexto, posFld).Item1;
                            cabTexto = novoCampo;
                        }

                    }
                }
            }

            return cabTexto;
        }

        /// <summary>
        /// Fills exam (Pex) fields; unknown names are left unchanged. A missing exam returns the
        /// text with every field untouched.
        /// </summary>
        public async Task<string> CarregaDadosPexRtf(string rtf, int pexPac, DateTime pexDthr)
        {
            Pex? pex = await _rtfRepository.GetPex(pexPac, pexDthr);
            if (pex == null)
            {
                return rtf;
            }

            List<string> lista = RtfUtil.ObterConteudoTags(rtf, @"{\field");
            List<string>? listaTemp = RtfUtil.ObterConteudoTags(rtf, @"{\txfielddef"); //Campos FORMDROPDOWN
            lista.AddRange(listaTemp);
            foreach (string texto in lista)
            {
                string fieldDados = "";
                string fieldNome = RtfUtil.BuscaCampo(texto);
                string fieldOpcional = "";
                bool atualizou = false;
                Psv? prestador = new Psv();

                switch (fieldNome.ToUpper())
                {
                    case "MEDICO":
                        prestador = await _rtfRepository.GetPsv(pex.PexMed.GetValueOrDefault());
                        if (prestador != null)
                        {
                            fieldDados = prestador.PsvTrat + " " + prestador.PsvNome;
                        }
                        atualizou = true;
                        break;
                    case "CRM":
                        prestador = await _rtfRepository.GetPsv(pex.PexMed.GetValueOrDefault());
                        if (prestador != null)
                        {
                            fieldDados = prestador.PsvCrm.ToString() ?? "";
                        }
                        atualizou = true;
                        break;
                    case "DATA":
                        fieldDados = pex.PexDthr.ToString("dd/MM/yyyy");
                        atualizou = true;
                        break;
                    case "HORA":
                        fieldDados = pex.PexDthr.TimeOfDay.ToString(@"hh\:mm");
                        atualizou = true;
                        break;
                    case "ESPECIALIDADE_REQ":
                        IReadOnlyList<DtoRtfEspecialidade>? listaDeRetorno = await _rtfRepository.GetEspecialidade(pex.PexMed.GetValueOrDefault());
                        // Only the last specialty with both a name and RQE ends up in the field,
                        // because each match overwrites the previous one.
                        foreach (var item in listaDeRetorno)
                        {
                            if (!string.IsNullOrEmpty(item.EspNome) && !string.IsNullOrEmpty(item.EsmCodRqe))
                                fieldDados = item.EspNome + @" - RQE N°:" + item.EsmCodRqe.ToString() + "\n";
                        }
                        atualizou = true;
                        break;
                    case "CID":
                        fieldDados = pex.PexCid ?? "";
                        atualizou = true;
                        break;
                    case "DIAGNOSTICO":
                        string? cidDesc = await _rtfRepository.GetCid(pex.PexCid);

                        fieldDados = cidDesc;
                        atualizou = true;
                        break;
                    case "OBS":
                        fieldDados = pex.PexObs;
                        atualizou = true;
                        break;
                    default:
                        break;
                }

                if (atualizou)
                {
                    int iPosCampo = rtf.IndexOf(texto);
                    fieldOpcional = "";

                    if (!string.IsNullOrEmpty(fieldDados))
                    {
                        string fldinst = RtfUtil.ExtrairFormatacaoFldrslt(texto);
                        string novoCampo = @"{\field{\*\fldinst{ \rtlch FORMTEXT}{\formfield{\fftype0\fftypetxt0{\ffname " + fieldNome + @"}}}}{\fldrslt{" + fldinst + " " + fieldDados.Trim() + @"}}}";
                        rtf = rtf.Replace(texto, novoCampo);
                    }
                    else
                    {
                        //Não existe informação para o campo, removemos campo.
                        (string, int, int) resultado = RtfUtil.TirarChavesOpcional(rtf, iPosCampo, fieldOpcional);
                        rtf = resultado.Item1;
                    }

                }

            }

            return rtf;
        }

        /// <summary>
        /// Fills prescription (Apm) fields for the requesting provider; unknown names are left
        /// unchanged.
        /// </summary>
        public async Task<string> CarregaDadosPscRtf(string rtf, int apmPac, int apmHsp, int apmNum)
        {
            Apm? apm = await _rtfRepository.GetApm(apmPac, apmHsp, apmNum);
            if (apm == null)
            {
                return rtf;
            }

            List<string> lista = RtfUtil.ObterConteudoTags(rtf, @"{\field");
            List<string>? listaTemp = RtfUtil.ObterConteudoTags(rtf, @"{\txfielddef"); //Campos FORMDROPDOWN
            lista.AddRange(listaTemp);
            foreach (string texto in lista)
            {
                string fieldDados = "";
                string fldCampoSi = RtfUtil.BuscaCampo(texto);
                string fieldOpcional = "";
                bool atualizou = false;

                switch (fldCampoSi.ToUpper())
                {
                    case "MEDICO":
                        Psv? prestador = await _rtfRepository.GetPsv(apm.ApmMed);
                        if (prestador != null)
                        {
                            fieldDados = prestador.PsvTrat + " " + prestador.PsvNome;
                        }
                        atualizou = true;
                        break;
                    case "MEDICO_EMAIL":
                        prestador = await _rtfRepository.GetPsv(apm.ApmMed);
                        if (prestador != null)
                        {
                            fieldDados = prestador.PsvEmail;
                        }
                        atualizou = true;
                        break;
                    case "CRM":
                        prestador = await _rtfRepository.GetPsv(apm.ApmMed);
                        if (prestador != null)
                        {
                            fieldDados = prestador.PsvCrm.ToString() ?? "";
                        }
                        atualizou = true;
                        break;
                    case "DATA":
                        fieldDados = apm.ApmDthr?.ToString("dd/MM/yyyy") ?? "";
                        atualizou = true;
                        break;
                    case "HORA":
                        fieldDados = apm.ApmDthr?.TimeOfDay.ToString(@"hh\:mm");
                        atualizou = true;
                        break;
                    case "ESPECIALIDADE_REQ":
                        IReadOnlyList<DtoRtfEspecialidade>? listaDeRetorno = await _rtfRepository.GetEspecialidade(apm.ApmMed);
                        foreach (var item in listaDeRetorno)
                        {
                            if (!string.IsNullOrEmpty(item.EspNome) && !string.IsNullOrEmpty(item.EsmCodRqe))
                                fieldDados = item.EspNome + @" - RQE N°:" + item.EsmCodRqe.ToString() + "\n";
                        }
                        atualizou = true;
                        break;
                    case "CONSELHO":
                        prestador = await _rtfRepository.GetPsv(apm.ApmMed);
                        if (prestador != null)
                        {
                            fieldDados = prestador.PsvConselho;
                        }
                        atualizou = true;
                        break;
                    default:
                        break;
                }

                if (atualizou)
                {
                    int iPosCampo = rtf.IndexOf(texto);
                    fieldOpcional = "";

                    if (!string.IsNullOrEmpty(fieldDados))
                    {
                        string fldinst = RtfUtil.ExtrairFormatacaoFldrslt(texto);
                        string novoCampo = @"{\field{\*\fldinst{ \rtlch FORMTEXT}{\formfield{\fftype0\fftypetxt0{\ffname " + fldCampoSi + @"}}}}{\fldrslt{" + fldinst + " " + fieldDados.Trim() + @"}}}";
                        rtf = rtf.Replace(texto, novoCampo);
                    }
                    else
                    {
                        //Não existe informação para o campo, removemos campo.
                        (string, int, int) resultado = RtfUtil.TirarChavesOpcional(rtf, iPosCampo, fieldOpcional);
                        rtf = resultado.Item1;
                    }

                }

            }

            return rtf;
        }

        public async Task<string> BuscarDescritorTexto(int dscCod, DateTime? dtAlter = default)
        {
            try
            {
                return await _descritorRepository.ObterTextoDescritor(dscCod, dtAlter);
            }
            catch (Exception ex)
            {
                throw new InvalidDataException($"Erro ao buscar texto do descritor {dscCod}: {ex.Message}");
            }
        }

        public async Task<string> BuscarResultadoAtributo(int dscCod, int atrNum, string atrTipo, string rclTxt, int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            try
            {
                string resultado = await _registroClinicoRepository.BuscarResultadoAtributoAsync(dscCod, atrNum, rclPac, rclTpcod, rclCod, rclDthr);

                // A "Q" attribute with no result is given the "X_X_X" marker; any other type with
                // no result is given "@".
                if (atrTipo == "Q" && string.IsNullOrEmpty(resultado))
                {
                    return "X_X_X";
                }

                if (string.IsNullOrEmpty(resultado))
                {
                    return "@";
                }

                return resultado;
            }
            catch (Exception ex)
            {
                throw new InvalidDataException($"Erro ao buscar resultado do atributo {dscCod}#{atrNum}{atrTipo}: {ex.Message}");
            }
        }

        /// <summary>
        /// Applies each key/value through SubstituirValor in dictionary order; a null or empty
        /// text, or no values, returns the input as is.
        /// </summary>
        public string ProcessarCamposRTF(string rtf, Dictionary<string, string> valores)
        {
            if (string.IsNullOrEmpty(rtf) || valores == null || valores.Count == 0)
            {
                return rtf;
            }

            string resultado = rtf;

            foreach (var campo in valores)
            {
                resultado = RtfUtil.SubstituirValor(resultado, campo.Key, campo.Value);
            }

            return resultado;
        }

        /// <summary>
        /// Formats "mantissaEexponent" as "a x 10b", or "valueSdeviation" as "a ± b", using the two
        /// halves of the format. A "?" marks a negative and is moved to the front, and "[S]" is
        /// removed first.
        /// </summary>
        public string TratarFormatoValor(string valor, string formato)
        {
            if (string.IsNullOrEmpty(valor) || string.IsNullOrEmpty(formato))
            {
                return valor ?? "";
            }

            bool negativo = false;

            if (valor.Contains("?"))
            {
                valor = valor.Replace("?", "");
                negativo = true;
            }

            if (valor.ToUpper().Contains("[S]"))
            {
                int posS = valor.ToUpper().IndexOf("[S]");
                valor = valor.Remove(posS, 3);
            }

            int pE = formato.ToUpper().IndexOf("E");
            // The split is done only when "E" is not the first character of either the format or
            // the value. For example, formato "0.0E0" and valor "1.5E3" give "1.5 x 103".
            if (pE > 0)
            {
                int pEvalor = valor.ToUpper().IndexOf("E");
                if (pEvalor > 0)
                {
                    string a1f = formato.Substring(0, pE);
                    string f2f = formato.Substring(pE + 1);
                    string valor1 = valor.Substring(0, pEvalor);
                    string valor2 = valor.Substring(pEvalor + 1);

                    if (decimal.TryParse(valor1, out decimal v1) && decimal.TryParse(valor2, out decimal v2))
                    {
                        valor = v1.ToString(a1f) + " x 10" + v2.ToString(f2f);
                    }
                }
            }
            else
            {
                int pS = formato.ToUpper().IndexOf("S");
                // "S" is looked for only when the format has no "E" after position 0; for example,
                // "0.0S0" with "5.2S1" gives "5.2 ± 1".
                if (pS > 0)
                {
                    int pSvalor = valor.ToUpper().IndexOf("S");
                    if (pSvalor > 0)
                    {
                        string a1f = formato.Substring(0, pS);
                        string f2f = formato.Substring(pS + 1);
                        string valor1 = valor.Substring(0, pSvalor);
                        string valor2 = valor.Substring(pSvalor + 1);

                        if (decimal.TryParse(valor1, out decimal v1) && decimal.TryParse(valor2, out decimal v2))
                        {
                            valor = v1.ToString(a1f) + " ± " + v2.ToString(f2f);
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
    }
}
