/*
 * Turns a print request into a base64 document for one of four record kinds: clinical record,
 * prescription, exam request or provisional quote. Clinical records go to the report generator.
 * Standard prescriptions and exam requests are built as RTF bodies; header, footer and body then
 * pass through the field-filling steps before the SyncFusion helper configures the print.
 * Special-control prescriptions and quotes fill an HTML template by placeholder replacement and
 * convert it. ImpressaoAsync picks the path from TipoRegistro, and MultiplaImpressaoAsync runs it
 * once per request.
 */
using System.Net;
using System.Text;
using Smart.Application.DTO.Impressao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico;
using Smart.Application.UTIL.Syncfusion;
using Smart.Domain.Entities;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.Util;

namespace Smart.Application.Services;

/// <summary>
/// Impressão dos documentos em PDF (base64): registro clínico, receita, pedido de exame e
/// orçamento provisório, com cabeçalho, rodapé, margens e campos preenchidos.
/// </summary>
public class ImpressaoService
{
    private readonly IImpressaoRepository _impressaoRepository;
    private readonly DescritorService _descritorService;
    private readonly PrescricaoService _prescricaoService;
    private readonly RecepcaoService _recepcaoService;
    /// <summary>
    /// Builds the clinical record report; only ImprimirRegistroClinicoAsync uses it.
    /// </summary>
    private readonly ILaudoImpressaoService _laudoImpressaoService;
    /// <summary>
    /// Fills placeholders in the header, footer and body texts; every call shown takes one section
    /// string and returns the filled string, which is assigned back.
    /// </summary>
    private readonly RTF _rtf;
    /// <summary>
    /// Produces the base64 result, either from the RTF-filled DTO through ConfigurarImpressao or
    /// from a finished HTML page through ConvertHtmlToPdf.
    /// </summary>
    private readonly SyncFusion _syncFusion;
    /// <summary>
    /// Unit time used for the quote's print stamp and for the quote's age calculation.
    /// </summary>
    private readonly FusoHorario _fusoHorario;
    /// <summary>
    /// Supplies the logged-in user for provider fields and the sector used when a request has no
    /// StrCod.
    /// </summary>
    private readonly IRequestContext _requestContext;

    #region Documentos
    /// <summary>
    /// Fields marked with double braces are replaced by name at print time.
    /// </summary>
    private const string ReceituarioControleEspecialHtml = @"<!DOCTYPE html><html lang=""pt-BR""><head><meta charset=""UTF-8"" /><meta name=""viewport"" content=""width=device-width, initial-scale=1.0"" /><title>Receituário Controle Especial</title><style>@page { size: A4; margin: 0mm; } body { font-family: Arial, sans-serif; font-size: 30px; margin: 20px; width: 98%; } .container { border: 0px solid blue; padding: 10px; } .header { text-align: center; font-weight: bold; border-bottom: 1px solid black; padding: 5px; } .section { margin: 10px 0; } .box { border: 1px solid black; padding: 5px; display: inline-block; width: 60%; vertical-align: top; } .right-text { float: right; } .info { margin: 5px 0; } .footer { position: fixed; bottom: 75px; width: 98%; display: flex; justify-content: space-between; border-top: 1px solid black; padding-top: 10px; } .footer .section { width: 48%; } .page-break { page-break-before: always; margin-top: 10mm; }</style></head><body><div class=""container""><div class=""header"">RECEITUÁRIO CONTROLE ESPECIAL</div><div class=""section""><div class=""box""><strong>IDENTIFICAÇÃO DO EMITENTE</strong><br /><div class=""info"">Nome Completo: {{PSV_COD}}</div><div class=""info"">{{PSV_CONSELHO}}: {{PSV_CRM}}-{{PSV_UF}}</div><div class=""info"">Unidade: {{emp_raz_soc}}</div><div class=""info"">CNES: {{emp_cnes}}</div><div class=""info"">Endereço: {{emp_end}}</div><div class=""info"">Telefone: {{emp_fone}}</div></div><div class=""right-text""><div>1a. VIA FARMÁCIA</div><div>2a. VIA PACIENTE</div></div></div><div class=""section""><strong>Paciente:</strong>{{pac_nome}}</div><div class=""section""><strong>Sexo:</strong>{{pac_sexo}}<strong>&nbsp;&nbsp;&nbsp;&nbsp;Idade:</strong>{{pac_idade}}</div><div class=""section""><strong>Endereço:</strong> {{pac_end}}</div><div class=""section""><strong>Data/Hora da Emissão:</strong> {{apm_dthr}}</div><div class=""section""><strong>Prescrição:</strong>{{psc_itens}}</div><div class=""footer""><div class=""section""><strong>IDENTIFICAÇÃO DO COMPRADOR</strong><div>Nome: ___________________________</div><div>Identif.: ___________ Órgão Emissor: ___________</div><div>End.: ___________________________</div><div>Cidade: ___________ UF: ___________</div><div>Telefone: ___________________________</div></div><div class=""section""><strong>IDENTIFICAÇÃO DO FORNECEDOR</strong><div>{{PSV_COD}}</div><div>{{PSV_CONSELHO}} - {{PSV_CRM}} - {{PSV_UF}}</div><div>________________________________</div><div>ASSINATURA DO FARMACÊUTICO</div><div>DATA: ____/____/______</div></div></div></div></body></html>";
    /// <summary>
    /// Quote template. The text between the ITEM_ROW markers is cut out and used as the template
    /// for each item row, and the ORP_DESC_DETAIL block is either filled or removed as a whole, so
    /// both marker pairs must stay in the template exactly as written.
    /// </summary>
    private const string OrcamentoHtml = @"<!DOCTYPE html><html lang=""pt-br""><head><meta charset=""UTF-8""><title>Proposta Orçamentária Provisória</title><style>@page {size: A4;margin: 20mm;}@media print {body {margin: 0;box-shadow: none;}}body {font-family: Arial, sans-serif;font-size: 30px;margin: 0;padding: 20px;}.header, .footer {text-align: center;margin-bottom: 10px;}.title {font-weight: bold;margin-bottom: 5px;}.info-section {display: flex;justify-content: space-between;margin-bottom: 10px;}.info-block {width: 48%;}.patient-info, .period-info {margin-bottom: 5px;}table {width: 100%;border-collapse: collapse;margin-top: 10px;margin-bottom: 10px;}th, td {border: 1px solid #000;padding: 5px;text-align: left;}th {background-color: #f0f0f0;font-weight: bold;}.category {font-weight: bold;padding-top: 5px;}.right {text-align: right;}.footer-text {position: fixed;bottom: 0;left: 0;right: 0;padding-top: 5px;border-top: 1px solid #000;font-size: 24px;color: #333;text-align: center;background: white;}</style></head><body><div class=""header""><div class=""title"">Proposta Orçamentária Provisória - No.: {{orp.orp_num}}</div></div><br><br><div class=""info-section""><div class=""info-block""><div class=""patient-info""><strong>Paciente:</strong> {{pac.pac_nome}} &nbsp;&nbsp; <strong>Registro:</strong> {{pac.pac_Reg}}</div><div class=""patient-info""><strong>Sexo:</strong> {{pac.pac_sexo}} &nbsp;&nbsp; <strong>Dt. Nasc.:</strong> {{pac.pac_nasc}}</div><div class=""patient-info""><strong>Convênio:</strong> {{cnv.cnv_nome}}</div><div class=""patient-info""><strong>Idade:</strong> {{pac_idade}} ano(s)</div></div><div class=""info-block""><div class=""period-info""><strong>Prestador:</strong>{{psv.psv_trat}} {{psv.psv_nome}}</div><div class=""period-info""><strong>Usuário:</strong> {{usr.usr_nome}}</div><div class=""period-info""><strong>Dt. Registro:</strong> {{orp.orp_dthr}}</div></div></div><br><div><strong>Itens:</strong></div><table><thead><tr><th>Descrição</th><th class=""right"" style=""width: 10%;"">Quantidade</th><th class=""right"" style=""width: 10%;"">Valor Unitário</th></tr></thead><tbody><!-- BEGIN:ITEM_ROW --><tr><td style=""padding-left: 20px;"">{{smk.smk_cod}} - {{smk.smk_nome}}</td><td class=""right"" style=""width: 10%;"">{{iop.iop_qtde}}</td><td class=""right"" style=""width: 10%;"">{{iop.iop_valor}}</td><!-- END:ITEM_ROW --></tr></tbody></table><br><div><strong>Totalizadores:</strong></div><div style=""display: flex; gap: 10px;""><table style=""width: 30%; table-layout: fixed;""><thead><tr><th class=""right"" style=""width: 33.33%;"">Subtotal</th><th class=""right"" style=""width: 33.33%;"">Desconto</th><th class=""right"" style=""width: 33.33%;"">Total</th></tr></thead><tbody><tr><td class=""right"">{{orp_subtotal}}</td><td class=""right"">{{orp.orp_val_desc}}</td><td class=""right"">{{orp_valor}}</td></tr></tbody></table><!-- BEGIN:ORP_DESC_DETAIL --><table style=""width: 70%;""><thead><tr><th>Detalhes</th></tr></thead><tbody><tr><td>{{orp_desconto_detalhes}}</td></tr></tbody></table><!-- END:ORP_DESC_DETAIL --></div><div><strong>Telefone:</strong> {{emp.emp_fone}}</div><div class=""footer-text"">Velvibex PEP Smart - Velvibex Medical System - {{dthr_impressao}}</div></body></html>";
    #endregion

    public ImpressaoService(
        IImpressaoRepository impressaoRepository,
        DescritorService descritorService,
        PrescricaoService prescricaoService,
        RecepcaoService recepcaoService,
        ILaudoImpressaoService laudoImpressaoService,
        RTF rtf,
        SyncFusion syncFusion,
        FusoHorario fusoHorario,
        IRequestContext requestContext)
    {
        _impressaoRepository = impressaoRepository;
        _descritorService = descritorService;
        _prescricaoService = prescricaoService;
        _recepcaoService = recepcaoService;
        _laudoImpressaoService = laudoImpressaoService;
        _rtf = rtf;
        _syncFusion = syncFusion;
        _fusoHorario = fusoHorario;
        _requestContext = requestContext;
    }

    /// <summary>
    /// Dispatch on TipoRegistro is an exact, case-sensitive match. An unknown code does not
    /// throw; it returns a response whose base64 field holds an error text, so callers must
    /// check that field before decoding it.
    /// </summary>
    public async Task<DTOImpressaoResponse> ImpressaoAsync(DTOImpressao dtoImpressao)
    {
        switch (dtoImpressao.TipoRegistro)
        {
            case "REC":
                return await ImprimirReceitaAsync(dtoImpressao);
            case "RCL":
                return await ImprimirRegistroClinicoAsync(dtoImpressao);
            case "PEX":
                return await ImprimirPedidoExameAsync(dtoImpressao);
            case "ORP":
                return await ImprimirOrcamentoAsync(dtoImpressao);
            default:
                // The error text is placed in base64 and the type is echoed back, so a batch still
                // shows which request failed.
                return new DTOImpressaoResponse
                {
                    base64 = "ERRO - Documento não encontrado",
                    tipoRegistro = dtoImpressao.TipoRegistro
                };
        }
    }

    /// <summary>
    /// Prints each request in turn, awaiting one before starting the next, and returns the
    /// responses in input order; an empty array gives an empty list. An exception from any item
    /// ends the call and discards the responses already built, while an unknown TipoRegistro only
    /// yields an error entry.
    /// </summary>
    public async Task<List<DTOImpressaoResponse>> MultiplaImpressaoAsync(DTOImpressao[] dtoImpressao)
    {
        List<DTOImpressaoResponse> resultado = new List<DTOImpressaoResponse>();
        foreach (var item in dtoImpressao)
        {
            resultado.Add(await ImpressaoAsync(item));
        }
        return resultado;
    }

    /// <summary>
    /// The report is built by the report generator: body from the record's report model, header,
    /// footer, margins and fields, with the signature data when signing. A failure there becomes a
    /// warning with the generator's messages.
    /// </summary>
    public async Task<DTOImpressaoResponse> ImprimirRegistroClinicoAsync(DTOImpressao dtoImpressao, bool sign = false, string hash = "", string chaveQrCode = "")
    {
        // RclPac and RclDthr must have values, or reading .Value throws InvalidOperationException;
        // RclTpcod and RclCod are passed as given. When the request names no sector, the logged-in
        // user's sector is used.
        var contexto = new LaudoContexto
        {
            RclPac = dtoImpressao.RclPac!.Value,
            RclDthr = dtoImpressao.RclDthr!.Value,
            RclTpcod = dtoImpressao.RclTpcod!,
            RclCod = dtoImpressao.RclCod!,
            TipoRegistro = "RCL",
            StrCod = dtoImpressao.StrCod ?? _requestContext.ClaimSmart.Setor,
            UsuarioCod = _requestContext.ClaimSmart.Usuario,
            Sign = sign,
            Hash = hash,
            ChaveQrCode = chaveQrCode,
            PplId = dtoImpressao.PplId,
            PplAltura = dtoImpressao.PplAltura,
            PplLargura = dtoImpressao.PplLargura,
            PplMDir = dtoImpressao.PplMDir,
            PplMEsq = dtoImpressao.PplMEsq,
            PplMSup = dtoImpressao.PplMSup,
            PplMInf = dtoImpressao.PplMInf,
            MargemEsquerdaPt = dtoImpressao.MargemEsquerdaPt,
            MargemDireitaPt = dtoImpressao.MargemDireitaPt,
            MargemSuperiorPt = dtoImpressao.MargemSuperiorPt,
            MargemInferiorPt = dtoImpressao.MargemInferiorPt,
            PreservarMargensCorpo = dtoImpressao.PreservarMargensCorpo
        };

        LaudoProcessadoResult laudo = await _laudoImpressaoService.GerarImpressaoRegistroClinico(contexto);
        if (!laudo.Sucesso)
        {
            // All generator messages are joined with single spaces into one warning, and no
            // partial document is returned.
            throw new SmartWarningException(string.Join(" ", laudo.Erros));
        }

        return new DTOImpressaoResponse
        {
            tipoRegistro = "RCL",
            base64 = laudo.Base64
        };
    }

    /// <summary>
    /// Three paths are tried in order: an integration code above zero returns the stored external
    /// document, the special-control option returns the HTML form, and otherwise the standard RTF
    /// prescription is built. The sign, hash and QR key reach only the standard path.
    /// </summary>
    public async Task<DTOImpressaoResponse> ImprimirReceitaAsync(DTOImpressao dtoImpressao, bool sign = false, string hash = "", string chaveQrCode = "")
    {
        if (dtoImpressao.ApmCodIntegraNexodata != null && dtoImpressao.ApmCodIntegraNexodata > 0)
        {
            return await ImprimirReceitaExternaAsync(dtoImpressao);
        }

        if (dtoImpressao.Opcoes?.ReceitaControleEspecial == true)
        {
            return await ImprimirReceitaControleEspecialAsync(dtoImpressao);
        }

        // Each call returns the DTO that the next one receives, so whatever these two calls set is
        // kept through the field-filling steps below.
        dtoImpressao = await _descritorService.BuscarCabecalhoRodapeAsync(dtoImpressao);
        dtoImpressao = await _impressaoRepository.ObterMargensImpressaoAsync(dtoImpressao);

        string regDetalhes = "";

        // Every prescription item for the key ApmPac, ApmHsp and ApmNum is rendered as text and
        // followed by four RTF line breaks, which leaves blank lines between items. With no items
        // the body is empty.
        foreach (Psc psc in await _impressaoRepository.BuscarPscsPorApmAsync(dtoImpressao.ApmPac!.Value, dtoImpressao.ApmHsp!.Value, dtoImpressao.ApmNum!.Value))
        {
            regDetalhes += await _prescricaoService.MontarTextoReceitaImpressaoAsync(psc) + " \\line \\line \\line \\line ";
        }

        // Windows line endings inside the item texts become RTF \line controls; the replacement
        // runs on the joined text, so it covers every item. A bare \n is left as is.
        regDetalhes = regDetalhes.Replace("\r\n", " \\line ");
        // Wraps the body as a minimal RTF document, so the \line controls added above are read
        // inside this group.
        dtoImpressao.regDetail = @"{\rtf1\ansi\ " + regDetalhes + "}";

        // Generic, patient and provider fields are filled first, then the prescription-specific
        // ones; ApmPac is the patient.
        dtoImpressao = await TratarCamposAsync(dtoImpressao.ApmPac.Value, dtoImpressao, sign, hash, chaveQrCode);
        dtoImpressao = await TratarCamposEspecificosAsync(dtoImpressao);

        return new DTOImpressaoResponse
        {
            tipoRegistro = "REC",
            base64 = _syncFusion.ConfigurarImpressao(dtoImpressao)
        };
    }

    private async Task<DTOImpressaoResponse> ImprimirReceitaExternaAsync(DTOImpressao dtoImpressao)
    {
        // A missing record and a record without PDF bytes both end in the same warning.
        NexoDoc? documento = await _impressaoRepository.BuscarNexoDocReceitaAsync(dtoImpressao.ApmCodIntegraNexodata!.Value);
        byte[]? arquivo = documento?.NexoDocPdf;
        if (arquivo == null)
        {
            throw new SmartWarningException("Documento externo não encontrado.");
        }

        var base64 = Convert.ToBase64String(arquivo);
        // The stored bytes are also read as UTF-16 text. When IsBase64StringReceita accepts that
        // text, the bytes held base64 characters rather than the document itself, so the text is
        // decoded and re-encoded to give the base64 of the content; encoding the raw bytes would
        // encode it twice. Otherwise the raw bytes are returned encoded as they are.
        var str = Encoding.Unicode.GetString(arquivo);

        if (UtilFormatarDados.IsBase64StringReceita(str))
        {
            base64 = Convert.ToBase64String(Convert.FromBase64String(str));
        }

        return new DTOImpressaoResponse
        {
            tipoRegistro = "REC",
            base64 = base64
        };
    }

    /// <summary>
    /// Special-control prescription: the HTML form is filled with the prescriber, the unit of the
    /// sector, the patient and the prescribed item, and converted to PDF.
    /// </summary>
    private async Task<DTOImpressaoResponse> ImprimirReceitaControleEspecialAsync(DTOImpressao dtoImpressao)
    {
        // Gives a warning when no data exists for the ApmPac, ApmHsp and ApmNum key; a null
        // ApmPac, ApmHsp or ApmNum throws before the lookup.
        var dados = await _impressaoRepository.BuscarDadosReceitaControleEspecialAsync(dtoImpressao.ApmPac!.Value, dtoImpressao.ApmHsp!.Value, dtoImpressao.ApmNum!.Value)
            ?? throw new SmartWarningException("Receita não encontrada.");

        // The company comes from the request's sector, or from the user's sector when StrCod is
        // null; without a sector or without its company code, empresa stays null and the unit
        // fields print blank.
        Str? setor = await _impressaoRepository.BuscarStrPorCodAsync(dtoImpressao.StrCod ?? _requestContext.ClaimSmart.Setor);
        var empresa = setor?.StrEmpCod == null ? null : await _impressaoRepository.BuscarEmpComCdeAsync(setor.StrEmpCod.Value);
        // The patient's city is fetched only when the patient has a city code; otherwise the
        // address ends without a city.
        Cde? cidadePaciente = dados.Pac.PacCdeCod == null ? null : await _impressaoRepository.BuscarCdePorCodAsync(dados.Pac.PacCdeCod.Value);

        // Codes other than F and M print an empty sex, and no age is printed without a birth date.
        string sexo = dados.Pac.PacSexo == "F" ? "Feminino" : dados.Pac.PacSexo == "M" ? "Masculino" : "";
        string idade = dados.Pac.PacNasc.HasValue ? Idade.CalcularIdade(dados.Pac.PacNasc.Value).ToString() : "";
        string itens = (await _prescricaoService.MontarTextoReceitaImpressaoAsync(dados.Psc)).Trim();

        // String.Replace with a null replacement deletes the placeholder, so any missing value
        // prints as blank text, and a placeholder that occurs twice, such as the prescriber name,
        // is replaced everywhere by one call. The item text is HTML-encoded before its line breaks
        // become <br />, so the inserted tags survive and only the prescription text is escaped.
        string html = ReceituarioControleEspecialHtml
            .Replace("{{PSV_COD}}", WebUtility.HtmlEncode(dados.Psv?.PsvNome))
            .Replace("{{PSV_CONSELHO}}", WebUtility.HtmlEncode(dados.Psv?.PsvConselho))
            .Replace("{{PSV_CRM}}", dados.Psv?.PsvCrm?.ToString())
            .Replace("{{PSV_UF}}", WebUtility.HtmlEncode(dados.Psv?.PsvUf))
            .Replace("{{emp_raz_soc}}", WebUtility.HtmlEncode(empresa?.Emp.EmpRazSoc))
            .Replace("{{emp_cnes}}", WebUtility.HtmlEncode(empresa?.Emp.EmpCnes))
            .Replace("{{emp_end}}", WebUtility.HtmlEncode(JuntarEndereco(empresa?.Emp.EmpEnd, null, empresa?.Emp.EmpComp, empresa?.Cde)))
            .Replace("{{emp_fone}}", WebUtility.HtmlEncode(empresa?.Emp.EmpFone))
            .Replace("{{pac_nome}}", WebUtility.HtmlEncode(dados.Pac.PacNome))
            .Replace("{{pac_sexo}}", sexo)
            .Replace("{{pac_idade}}", idade)
            .Replace("{{pac_end}}", WebUtility.HtmlEncode(JuntarEndereco(dados.Pac.PacEnd, dados.Pac.PacEndNum?.ToString(), dados.Pac.PacComp, cidadePaciente)))
            .Replace("{{apm_dthr}}", dados.Apm.ApmDthr?.ToString("dd/MM/yyyy HH:mm"))
            .Replace("{{psc_itens}}", WebUtility.HtmlEncode(itens).Replace("\r\n", "<br />").Replace("\n", "<br />"));

        return new DTOImpressaoResponse
        {
            tipoRegistro = "REC",
            base64 = _syncFusion.ConvertHtmlToPdf(html)
        };
    }

    /// <summary>
    /// Address, number and complement separated by commas, then the city and its state.
    /// </summary>
    private static string JuntarEndereco(string? endereco, string? numero, string? complemento, Cde? cidade)
    {
        // Blank or whitespace parts are dropped and the rest trimmed, so missing pieces leave no
        // stray commas or dashes. Example: street "Rua A", number "10", no complement, city "X" in
        // "SP" gives "Rua A, 10 - X - SP"; with every part missing the result is an empty string.
        string linha = string.Join(", ", new[] { endereco, numero, complemento }.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p!.Trim()));
        string municipio = string.Join(" - ", new[] { cidade?.CdeNome, cidade?.CdeUfeSigla }.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p!.Trim()));
        return string.Join(" - ", new[] { linha, municipio }.Where(p => p.Length > 0));
    }

    /// <summary>
    /// Builds one RTF body from the exam items of the request keyed by PexPac and PexDthr. Items
    /// are split into internal ones (ExsPedInt "S") and all others, and \page controls are inserted
    /// according to the print options. A warning is thrown when the options leave nothing to print.
    /// </summary>
    public async Task<DTOImpressaoResponse> ImprimirPedidoExameAsync(DTOImpressao dtoImpressao, bool sign = false, string hash = "", string chaveQrCode = "")
    {
        StringBuilder texto = new StringBuilder();
        bool temItem = false;

        dtoImpressao = await _descritorService.BuscarCabecalhoRodapeAsync(dtoImpressao);
        dtoImpressao = await _impressaoRepository.ObterMargensImpressaoAsync(dtoImpressao);
        var separarInternoExterno = false;
        var separarTipoExame = false;
        var imprimirInterno = true;
        var imprimirExterno = true;
        var isSeparaItemInterno = false;
        var isSeparaItemExterno = false;

        // With no options every item prints and no page breaks are added. "I" keeps only internal
        // items, "E" only the others, and "P" reads the four split flags, which must all have
        // values or reading them throws. Any other code behaves like no options.
        if (dtoImpressao.Opcoes != null)
            switch (dtoImpressao.Opcoes.TipoImpressaoPedido)
            {
                case "I":
                    imprimirExterno = false;
                    break;
                case "E":
                    imprimirInterno = false;
                    break;
                case "P":
                    separarInternoExterno = dtoImpressao.Opcoes.SepararItemInternoExterno!.Value;
                    separarTipoExame = dtoImpressao.Opcoes.SepararItemTipoExame!.Value;
                    isSeparaItemInterno = dtoImpressao.Opcoes.SepararItemInterno!.Value;
                    isSeparaItemExterno = dtoImpressao.Opcoes.SepararItemExterno!.Value;
                    break;
                default:
                    break;
            }

        List<(Exm Exm, Exs Exs)> lista = await _impressaoRepository.BuscarExamesPedidoAsync(dtoImpressao.PexPac!.Value, dtoImpressao.PexDthr!.Value);

        var separarItemTipoExame = isSeparaItemInterno && isSeparaItemExterno;

        // Appends one group's items, internal ones first, and sets temItem whenever a printable
        // list is non-empty. It closes over texto and the option flags, so every call adds to the
        // same body.
        void EscreverItens(List<(Exm Exm, Exs Exs)> listaInterno, List<(Exm Exm, Exs Exs)> listaExterno)
        {
            bool moreInterno = false;

            // Internal items print with service code and quantity. A page break follows each
            // internal item except the last when items are not split by origin and an item flag
            // applies.
            if (listaInterno.Count > 0 && imprimirInterno)
            {
                temItem = true;
                moreInterno = true;
                for (int exames = 0; exames < listaInterno.Count; exames++)
                {
                    texto.Append(FormatarDescricao(listaInterno[exames], true));

                    // Example with only SepararItemInterno set and internal items A and B: the
                    // body gets A, \page, B.
                    if (!separarInternoExterno && (separarItemTipoExame | isSeparaItemInterno) && exames < listaInterno.Count - 1)
                        texto.Append("\\page ");
                }
            }

            if (listaExterno.Count > 0 && imprimirExterno)
            {
                temItem = true;
                // A page break separates the two origins only when internal items were written in
                // this call and one of the three split flags is set; without internal items, the
                // external ones start on the current page.
                if (moreInterno && (separarInternoExterno | isSeparaItemInterno | isSeparaItemExterno))
                    texto.Append("\\page ");

                for (int exames = 0; exames < listaExterno.Count; exames++)
                {
                    texto.Append(FormatarDescricao(listaExterno[exames], false));

                    // Same rule as for internal items, with the external item flag: a break
                    // follows every external item but the last.
                    if (!separarInternoExterno && (separarItemTipoExame | isSeparaItemExterno) && exames < listaExterno.Count - 1)
                        texto.Append("\\page ");
                }
            }
        }

        // When splitting by type, each type is printed as its own group of internal and other
        // items, and a page break follows every type except the last.
        if (separarTipoExame)
        {
            // One group per distinct exam type, in the order the items come.
            var listaTipo = lista.Select(x => x.Exm.ExmTipo).Distinct().ToList();
            var cont = 1;
            foreach (string exmtipo in listaTipo)
            {
                EscreverItens(
                    lista.Where(x => x.Exs.ExsPedInt == "S" && x.Exm.ExmTipo == exmtipo).ToList(),
                    lista.Where(x => x.Exs.ExsPedInt != "S" && x.Exm.ExmTipo == exmtipo).ToList());

                // Example with types X and Y: X's items, \page, Y's items. The test uses the
                // type's position in the list, so no break follows the last type.
                if (listaTipo.Count > 1 && cont < listaTipo.Count)
                    texto.Append("\\page ");

                cont++;
            }
        }
        else
        {
            EscreverItens(
                lista.Where(x => x.Exs.ExsPedInt == "S").ToList(),
                lista.Where(x => x.Exs.ExsPedInt != "S").ToList());
        }

        // temItem stays false when the request has no items or when the chosen option filters all
        // of them out, for example "I" on a request with only external exams.
        if (!temItem)
        {
            throw new SmartWarningException("Não foi possível imprimir o documento com a opção de impressão especificada.");
        }

        // Wraps the collected items and RTF controls into one RTF document before the field steps
        // run on it.
        dtoImpressao.regDetail = "{\\rtf1\\ansi\\ " + texto + "}";

        // PexPac is the patient for the generic field steps.
        dtoImpressao = await TratarCamposAsync(dtoImpressao.PexPac.Value, dtoImpressao, sign, hash, chaveQrCode);
        dtoImpressao = await TratarCamposEspecificosAsync(dtoImpressao);

        return new DTOImpressaoResponse
        {
            tipoRegistro = "PEX",
            base64 = _syncFusion.ConfigurarImpressao(dtoImpressao)
        };
    }

    private static string FormatarDescricao((Exm Exm, Exs Exs) item, bool interno)
    {
        // For "?" exams the extended description still wins; only without it does the request
        // note ExsObs get printed. Otherwise the extended description takes precedence over
        // ExmNome whenever it has non-blank text.
        string descricao = !string.IsNullOrWhiteSpace(item.Exm.ExmDescExtendida)
            ? item.Exm.ExmDescExtendida.Trim()
            : item.Exm.ExmNome.Trim() == "?" ? item.Exs.ExsObs.Trim() : item.Exm.ExmNome.Trim();

        // Internal items show code, quantity and description, for example code "ABC", quantity 2
        // and description "Exame" give "ABC - 2 Exame\line"; other items show only the
        // description.
        return interno
            ? string.Format("{0} - {1} {2}\\line ", item.Exm.ExmSmkCod.Trim(), item.Exs.ExsQtde, descricao)
            : descricao + "\\line ";
    }

    /// <summary>
    /// Fills the quote HTML: page placeholders first, then one row per service item, the subtotal,
    /// the discount block and the total. Finally the row template area is replaced by the built
    /// rows before conversion.
    /// </summary>
    private async Task<DTOImpressaoResponse> ImprimirOrcamentoAsync(DTOImpressao dtoImpressao)
    {
        // StrCod is passed as given, without the user's-sector fallback used by the other
        // documents; the unit's company supplies the printed phone.
        Str unidade = await _recepcaoService.BuscarUnidadeSetorAsync(dtoImpressao.StrCod);

        // Only a missing quote raises a readable error. A missing patient or professional leaves
        // their fields blank; the other lookups below can return null, and the dereferences that
        // follow would then throw.
        Orp orp = await _impressaoRepository.BuscarOrpPorNumAsync(dtoImpressao.orpNum!.Value)
            ?? throw new SmartErrorException("Orçamento especificado não foi encontrado");

        var pac = await _impressaoRepository.BuscarPacPorRegAsync(orp.OrpPacReg);
        var cnv = await _impressaoRepository.BuscarCnvPorCodAsync(orp.OrpCnvCod);
        var usr = await _impressaoRepository.BuscarUsrPorLoginAsync(orp.OrpUsrLogin);
        var emp = await _impressaoRepository.BuscarEmpPorCodAsync(unidade.StrEmpCod!.Value);
        var psv = orp.OrpPsvSolic == null ? null : await _impressaoRepository.BuscarPsvPorCodAsync(orp.OrpPsvSolic.Value);

        DateTime dateTime = await _fusoHorario.ObterHoraUnidade();

        // Age is the current calendar year at the unit minus the birth year.
        string idade = pac?.PacNasc != null ? (dateTime.Year - pac.PacNasc.Value.Year).ToString() : "";

        string sexo = "";
        string html = OrcamentoHtml;
        if (pac?.PacSexo == "F") sexo = "Feminino";
        if (pac?.PacSexo == "M") sexo = "Masculino";
        // Page-level placeholder names differ from the {{smk.*}} and {{iop.*}} row placeholders,
        // so these replacements leave the row template cut out below untouched.
        html = html.Replace("{{pac.pac_nome}}", WebUtility.HtmlEncode(pac?.PacNome));
        html = html.Replace("{{pac.pac_Reg}}", pac?.PacReg.ToString());
        html = html.Replace("{{pac.pac_sexo}}", sexo);
        html = html.Replace("{{pac.pac_nasc}}", pac?.PacNasc?.ToString("dd/MM/yyyy"));
        html = html.Replace("{{cnv.cnv_nome}}", WebUtility.HtmlEncode(cnv.CnvNome));
        html = html.Replace("{{usr.usr_nome}}", WebUtility.HtmlEncode(usr.UsrNome));
        // Both date-times here use the default ToString of the running culture, unlike the fixed
        // dd/MM/yyyy birth date.
        html = html.Replace("{{orp.orp_dthr}}", orp.OrpDthr.ToString());
        html = html.Replace("{{emp.emp_fone}}", WebUtility.HtmlEncode(emp.EmpFone));
        html = html.Replace("{{orp.orp_num}}", orp.OrpNum.ToString());
        html = html.Replace("{{psv.psv_trat}}", WebUtility.HtmlEncode(psv?.PsvTrat));
        html = html.Replace("{{psv.psv_nome}}", WebUtility.HtmlEncode(psv?.PsvNome));
        html = html.Replace("{{dthr_impressao}}", dateTime.ToString());
        html = html.Replace("{{pac_idade}}", idade.ToString());

        var smks = await _impressaoRepository.BuscarIopsComSmkPorOrpNumAsync(dtoImpressao.orpNum.Value);

        string itemStart = "<!-- BEGIN:ITEM_ROW -->";
        string itemEnd = "<!-- END:ITEM_ROW -->";

        // The indexes are taken on the current html; the page fields replaced above lie outside
        // the row markers, so the row text is still the original template.
        int start = html.IndexOf(itemStart) + itemStart.Length;
        int end = html.IndexOf(itemEnd);

        // The text between the markers is the template for one row, and each service fills a copy
        // of it.
        string itemTemplate = html.Substring(start, end - start).Trim();

        StringBuilder itens = new();

        // Sum of unit value times quantity: values of 50.00 with quantities 2 and 1 give 150.00.
        // Rows show the unit value, not the line total.
        decimal subtotal = 0;

        foreach (var item in smks)
        {
            string linha = itemTemplate
                .Replace("{{smk.smk_cod}}", WebUtility.HtmlEncode(item.Smk.SmkCod))
                .Replace("{{smk.smk_nome}}", WebUtility.HtmlEncode(item.Smk.SmkNome))
                .Replace("{{iop.iop_qtde}}", item.Iop.IopQtde.ToString())
                .Replace("{{iop.iop_valor}}", item.Iop.IopValor.ToString("N2"));

            subtotal += item.Iop.IopValor * item.Iop.IopQtde;

            itens.AppendLine(linha);
        }

        html = html.Replace("{{orp_subtotal}}", subtotal.ToString("N2"));

        // The total defaults to the subtotal and only drops when the quote carries a positive
        // discount value.
        decimal desconto1 = subtotal;

        string htmlStart = "<!-- BEGIN:ORP_DESC_DETAIL -->";
        string htmlEnd = "<!-- END:ORP_DESC_DETAIL -->";

        int start1 = html.IndexOf(htmlStart) + htmlStart.Length;
        int end1 = html.IndexOf(htmlEnd);

        // Captured before its placeholder is replaced, so the removal calls below match the block
        // text exactly.
        string descDetailsTemplate = html.Substring(start1, end1 - start1).Trim();

        html = html.Replace("{{orp.orp_val_desc}}", orp.OrpValDesc.ToString("N2"));

        // Example: subtotal 150.00 and discount 20.00 give a printed total of 130.00. The details
        // table is shown only when there is a discount and a reason code above zero; in every
        // other case its text is deleted, leaving only the invisible marker comments.
        if (orp.OrpValDesc > 0)
        {
            desconto1 = subtotal - orp.OrpValDesc;

            if (orp.OrpTdcMtvCod > 0)
            {
                // Builds one line with the discount type, the reason description if any, the
                // payment number and the company of OrpEmpCodCtr when set, then the observation.
                // If any step throws, the catch deletes the whole details table instead of
                // printing partial text.
                try
                {
                    TdcMtv? tdcMtv = await _impressaoRepository.BuscarTdcMtvPorCodAsync(orp.OrpTdcMtvCod.Value);
                    Tdc? tdc = await _impressaoRepository.BuscarTdcPorCodAsync(tdcMtv.TdcCod);

                    string detalhes = $"<strong>Tipo: </strong>{WebUtility.HtmlEncode(tdc.TdcNome)}";

                    if (!string.IsNullOrEmpty(tdcMtv.TdcMtvDsc))
                    {
                        detalhes = detalhes + $" - {WebUtility.HtmlEncode(tdcMtv.TdcMtvDsc)}";
                    }

                    if (orp.OrpNumOrcPag != null)
                    {
                        detalhes = detalhes + $" &nbsp;<strong> Nº Pagamento: </strong>{WebUtility.HtmlEncode(orp.OrpNumOrcPag.Trim())}";
                    }

                    if (orp.OrpEmpCodCtr != null)
                    {
                        var empCtr = await _impressaoRepository.BuscarEmpPorCodParaOrpAsync(orp.OrpEmpCodCtr.Value);
                        detalhes = detalhes + $" &nbsp; <strong> Empresa: </strong>{WebUtility.HtmlEncode(empCtr.EmpNomeFantasia.Trim())}";
                    }
                    // The observation label is always added, even when OrpTdcObs is empty.
                    detalhes = detalhes + $"<br><strong> Observação: </strong>{WebUtility.HtmlEncode(orp.OrpTdcObs)}";

                    html = html.Replace("{{orp_desconto_detalhes}}", detalhes);
                }
                catch
                {
                    html = html.Replace(descDetailsTemplate, "");
                }
            }
            else
            {
                html = html.Replace(descDetailsTemplate, "");
            }
        }
        else
        {
            html = html.Replace(descDetailsTemplate, "");
        }

        html = html.Replace("{{orp_valor}}", desconto1.ToString("N2"));

        // The marker positions are looked up again because the earlier replacements changed the
        // html length. The span from the start of the BEGIN marker to the end of the END marker,
        // template row included, is replaced by the built rows; with no items that span becomes
        // empty.
        html = html.Replace(
            html.Substring(html.IndexOf(itemStart), (html.IndexOf(itemEnd) + itemEnd.Length) - html.IndexOf(itemStart)),
            itens.ToString()
        );

        return new DTOImpressaoResponse
        {
            tipoRegistro = "ORP",
            base64 = _syncFusion.ConvertHtmlToPdf(html)
        };
    }

    /// <summary>
    /// Fills type-specific fields into footer, body and header, in that order. Types other than
    /// PEX and REC pass through unchanged.
    /// </summary>
    private async Task<DTOImpressao> TratarCamposEspecificosAsync(DTOImpressao dtoImpressao)
    {
        if (dtoImpressao.TipoRegistro == "PEX")
        {
            // The exam request's stored hospitalization is read once for all three sections; if
            // the request or its PexHsp is missing, GetValueOrDefault passes the type's default to
            // the DCE step.
            var hospitalizacaoPex = (await _impressaoRepository.BuscarPexParaTratamentoCamposAsync(dtoImpressao.PexPac!.Value, dtoImpressao.PexDthr!.Value))?.PexHsp;
            dtoImpressao.regRod = await _rtf.CarregaDadosPexRtf(dtoImpressao.regRod, dtoImpressao.PexPac.Value, dtoImpressao.PexDthr.Value);
            dtoImpressao.regDetail = await _rtf.CarregaDadosPexRtf(dtoImpressao.regDetail, dtoImpressao.PexPac.Value, dtoImpressao.PexDthr.Value);
            dtoImpressao.regCab = await _rtf.CarregaDadosPexRtf(dtoImpressao.regCab, dtoImpressao.PexPac.Value, dtoImpressao.PexDthr.Value);

            // On each section the DCE step runs after the exam-data step and receives the request
            // date.
            dtoImpressao.regRod = await _rtf.CarregaDceRtf(dtoImpressao.regRod, dtoImpressao.PexPac.Value, "", "", dtoImpressao.PexDthr, hospitalizacaoPex.GetValueOrDefault());
            dtoImpressao.regDetail = await _rtf.CarregaDceRtf(dtoImpressao.regDetail, dtoImpressao.PexPac.Value, "", "", dtoImpressao.PexDthr, hospitalizacaoPex.GetValueOrDefault());
            dtoImpressao.regCab = await _rtf.CarregaDceRtf(dtoImpressao.regCab, dtoImpressao.PexPac.Value, "", "", dtoImpressao.PexDthr, hospitalizacaoPex.GetValueOrDefault());
        }

        if (dtoImpressao.TipoRegistro == "REC")
        {
            // For prescriptions the hospitalization comes straight from ApmHsp; ApmPac, ApmHsp and
            // ApmNum must have values or reading them throws.
            dtoImpressao.regRod = await _rtf.CarregaDadosPscRtf(dtoImpressao.regRod, dtoImpressao.ApmPac!.Value, dtoImpressao.ApmHsp!.Value, dtoImpressao.ApmNum!.Value);
            dtoImpressao.regDetail = await _rtf.CarregaDadosPscRtf(dtoImpressao.regDetail, dtoImpressao.ApmPac.Value, dtoImpressao.ApmHsp.Value, dtoImpressao.ApmNum.Value);
            dtoImpressao.regCab = await _rtf.CarregaDadosPscRtf(dtoImpressao.regCab, dtoImpressao.ApmPac.Value, dtoImpressao.ApmHsp.Value, dtoImpressao.ApmNum.Value);

            dtoImpressao.regRod = await _rtf.CarregaDceRtf(dtoImpressao.regRod, dtoImpressao.ApmPac.Value, "", "", dtoImpressao.ApmDthr, dtoImpressao.ApmHsp.Value);
            dtoImpressao.regDetail = await _rtf.CarregaDceRtf(dtoImpressao.regDetail, dtoImpressao.ApmPac.Value, "", "", dtoImpressao.ApmDthr, dtoImpressao.ApmHsp.Value);
            dtoImpressao.regCab = await _rtf.CarregaDceRtf(dtoImpressao.regCab, dtoImpressao.ApmPac.Value, "", "", dtoImpressao.ApmDthr, dtoImpressao.ApmHsp.Value);
        }

        return dtoImpressao;
    }

    /// <summary>
    /// Fills generic, patient and provider data into each section. The provider step also
    /// receives the signature flag, hash and QR code key of the print.
    /// </summary>
    private async Task<DTOImpressao> TratarCamposAsync(int pacReg, DTOImpressao dtoImpressao, bool sign, string hash, string chaveQrCode)
    {
        // The logged-in user from the request claims is passed to every provider step.
        string usuario = _requestContext.ClaimSmart.Usuario;

        dtoImpressao.regCab = await _rtf.CarregaDadosGenericosNoRtf(dtoImpressao.regCab);
        dtoImpressao.regCab = await _rtf.CarregaDadosPacienteNoRtf(dtoImpressao.regCab, pacReg);
        dtoImpressao.regCab = await _rtf.CarregaDadosPrestadorNoRtf(dtoImpressao.regCab, usuario, pacReg, sign, hash, chaveQrCode);

        dtoImpressao.regRod = await _rtf.CarregaDadosGenericosNoRtf(dtoImpressao.regRod);
        dtoImpressao.regRod = await _rtf.CarregaDadosPacienteNoRtf(dtoImpressao.regRod, pacReg);
        dtoImpressao.regRod = await _rtf.CarregaDadosPrestadorNoRtf(dtoImpressao.regRod, usuario, pacReg, sign, hash, chaveQrCode);

        dtoImpressao.regDetail = await _rtf.CarregaDadosGenericosNoRtf(dtoImpressao.regDetail);
        dtoImpressao.regDetail = await _rtf.CarregaDadosPacienteNoRtf(dtoImpressao.regDetail, pacReg);
        dtoImpressao.regDetail = await _rtf.CarregaDadosPrestadorNoRtf(dtoImpressao.regDetail, usuario, pacReg, sign, hash, chaveQrCode);
        return dtoImpressao;
    }
}
