/*
 * Produces printable documents as base64 strings, chosen by a record type code, for clinical
 * records, prescriptions and a few other kinds. Impressao routes each request to a per-type
 * builder, and MultiplaImpressao loops it over a batch. The clinical-record and prescription
 * builders share one sequence: put an RTF body into regDetail, add header, footer and margins,
 * fill fields, then hand the DTO to _syncFusion.ConfigurarImpressao. Prescriptions with an
 * external integration code skip rendering and return a stored PDF instead. Signing options live
 * in instance fields that these builders overwrite at the start of each call.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.BLL.Descritores;
using Smart.Business.BLL.Prescricao;
using Smart.Business.BLL.RegistroClinico;
using Smart.Business.DTO.Impressao;
using Smart.Business.DTO.PSC;
using Smart.Business.DTO.RCL;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System.Text.RegularExpressions;

namespace Smart.Business.BLL.Ini
{
    public partial class BLLImpressao : BLL
    {

        /// <summary>
        /// Signing flag for the document being built; ImprimirRegistroClinico and ImprimirReceita
        /// set it, and each call replaces the value left by the one before.
        /// </summary>
        private bool _sign = false;
        /// <summary>
        /// Hash passed to the builders for signing; it is overwritten on every
        /// ImprimirRegistroClinico or ImprimirReceita call, like _sign.
        /// </summary>
        private string _hash;
        /// <summary>
        /// QR code key for the current print; reset on each ImprimirRegistroClinico or
        /// ImprimirReceita call, so calls on one instance share the latest value.
        /// </summary>
        private string _chaveQrCode;

        /// <summary>
        /// Factories rather than contexts, so each operation can create its own short-lived
        /// context.
        /// </summary>
        private readonly IDbContextFactory<SmartDbPscContext> _smartDbPscContext;
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;
        private readonly IDbContextFactory<SmartDbOrpContext> _smartDbOrpContext;
        private readonly IDbContextFactory<SmartDbPedidoExameContext> _smartDbPedidoExameContext;

        #region Documentos
        /// <summary>
        /// Fields marked with double braces are replaced by name at print time.
        /// </summary>
        public readonly string ReceituarioControleEspecialHtml = @"<!DOCTYPE html><html lang=""pt-BR""><head><meta charset=""UTF-8"" /><meta name=""viewport"" content=""width=device-width, initial-scale=1.0"" /><title>Receituário Controle Especial</title><style>@page { size: A4; margin: 0mm; } body { font-family: Arial, sans-serif; font-size: 30px; margin: 20px; width: 98%; } .container { border: 0px solid blue; padding: 10px; } .header { text-align: center; font-weight: bold; border-bottom: 1px solid black; padding: 5px; } .section { margin: 10px 0; } .box { border: 1px solid black; padding: 5px; display: inline-block; width: 60%; vertical-align: top; } .right-text { float: right; } .info { margin: 5px 0; } .footer { position: fixed; bottom: 75px; width: 98%; display: flex; justify-content: space-between; border-top: 1px solid black; padding-top: 10px; } .footer .section { width: 48%; } .page-break { page-break-before: always; margin-top: 10mm; }</style></head><body><div class=""container""><div class=""header"">RECEITUÁRIO CONTROLE ESPECIAL</div><div class=""section""><div class=""box""><strong>IDENTIFICAÇÃO DO EMITENTE</strong><br /><div class=""info"">Nome Completo: {{PSV_COD}}</div><div class=""info"">{{PSV_CONSELHO}}: {{PSV_CRM}}-{{PSV_UF}}</div><div class=""info"">Unidade: {{emp_raz_soc}}</div><div class=""info"">CNES: {{emp_cnes}}</div><div class=""info"">Endereço: {{emp_end}}</div><div class=""info"">Telefone: {{emp_fone}}</div></div><div class=""right-text""><div>1a. VIA FARMÁCIA</div><div>2a. VIA PACIENTE</div></div></div><div class=""section""><strong>Paciente:</strong>{{pac_nome}}</div><div class=""section""><strong>Sexo:</strong>{{pac_sexo}}<strong>&nbsp;&nbsp;&nbsp;&nbsp;Idade:</strong>{{pac_idade}}</div><div class=""section""><strong>Endereço:</strong> {{pac_end}}</div><div class=""section""><strong>Data/Hora da Emissão:</strong> {{apm_dthr}}</div><div class=""section""><strong>Prescrição:</strong>{{psc_itens}}</div><div class=""footer""><div class=""section""><strong>IDENTIFICAÇÃO DO COMPRADOR</strong><div>Nome: ___________________________</div><div>Identif.: ___________ Órgão Emissor: ___________</div><div>End.: ___________________________</div><div>Cidade: ___________ UF: ___________</div><div>Telefone: ___________________________</div></div><div class=""section""><strong>IDENTIFICAÇÃO DO FORNECEDOR</strong><div>{{PSV_COD}}</div><div>{{PSV_CONSELHO}} - {{PSV_CRM}} - {{PSV_UF}}</div><div>________________________________</div><div>ASSINATURA DO FARMACÊUTICO</div><div>DATA: ____/____/______</div></div></div></div></body></html>";
        /// <summary>
        /// HTML comment markers name two blocks, the item row and the discount-detail table, so a
        /// filler can find them by name. Placeholders use table.column names such as orp.orp_num,
        /// plus computed ones such as orp_subtotal.
        /// </summary>
        public readonly string OrcamentoHtml = @"<!DOCTYPE html><html lang=""pt-br""><head><meta charset=""UTF-8""><title>Proposta Orçamentária Provisória</title><style>@page {size: A4;margin: 20mm;}@media print {body {margin: 0;box-shadow: none;}}body {font-family: Arial, sans-serif;font-size: 30px;margin: 0;padding: 20px;}.header, .footer {text-align: center;margin-bottom: 10px;}.title {font-weight: bold;margin-bottom: 5px;}.info-section {display: flex;justify-content: space-between;margin-bottom: 10px;}.info-block {width: 48%;}.patient-info, .period-info {margin-bottom: 5px;}table {width: 100%;border-collapse: collapse;margin-top: 10px;margin-bottom: 10px;}th, td {border: 1px solid #000;padding: 5px;text-align: left;}th {background-color: #f0f0f0;font-weight: bold;}.category {font-weight: bold;padding-top: 5px;}.right {text-align: right;}.footer-text {position: fixed;bottom: 0;left: 0;right: 0;padding-top: 5px;border-top: 1px solid #000;font-size: 24px;color: #333;text-align: center;background: white;}</style></head><body><div class=""header""><div class=""title"">Proposta Orçamentária Provisória - No.: {{orp.orp_num}}</div></div><br><br><div class=""info-section""><div class=""info-block""><div class=""patient-info""><strong>Paciente:</strong> {{pac.pac_nome}} &nbsp;&nbsp; <strong>Registro:</strong> {{pac.pac_Reg}}</div><div class=""patient-info""><strong>Sexo:</strong> {{pac.pac_sexo}} &nbsp;&nbsp; <strong>Dt. Nasc.:</strong> {{pac.pac_nasc}}</div><div class=""patient-info""><strong>Convênio:</strong> {{cnv.cnv_nome}}</div><div class=""patient-info""><strong>Idade:</strong> {{pac_idade}} ano(s)</div></div><div class=""info-block""><div class=""period-info""><strong>Prestador:</strong>{{psv.psv_trat}} {{psv.psv_nome}}</div><div class=""period-info""><strong>Usuário:</strong> {{usr.usr_nome}}</div><div class=""period-info""><strong>Dt. Registro:</strong> {{orp.orp_dthr}}</div></div></div><br><div><strong>Itens:</strong></div><table><thead><tr><th>Descrição</th><th class=""right"" style=""width: 10%;"">Quantidade</th><th class=""right"" style=""width: 10%;"">Valor Unitário</th></tr></thead><tbody><!-- BEGIN:ITEM_ROW --><tr><td style=""padding-left: 20px;"">{{smk.smk_cod}} - {{smk.smk_nome}}</td><td class=""right"" style=""width: 10%;"">{{iop.iop_qtde}}</td><td class=""right"" style=""width: 10%;"">{{iop.iop_valor}}</td><!-- END:ITEM_ROW --></tr></tbody></table><br><div><strong>Totalizadores:</strong></div><div style=""display: flex; gap: 10px;""><table style=""width: 30%; table-layout: fixed;""><thead><tr><th class=""right"" style=""width: 33.33%;"">Subtotal</th><th class=""right"" style=""width: 33.33%;"">Desconto</th><th class=""right"" style=""width: 33.33%;"">Total</th></tr></thead><tbody><tr><td class=""right"">{{orp_subtotal}}</td><td class=""right"">{{orp.orp_val_desc}}</td><td class=""right"">{{orp_valor}}</td></tr></tbody></table><!-- BEGIN:ORP_DESC_DETAIL --><table style=""width: 70%;""><thead><tr><th>Detalhes</th></tr></thead><tbody><tr><td>{{orp_desconto_detalhes}}</td></tr></tbody></table><!-- END:ORP_DESC_DETAIL --></div><div><strong>Telefone:</strong> {{emp.emp_fone}}</div><div class=""footer-text"">Velvibex PEP Smart - Velvibex Medical System - {{dthr_impressao}}</div></body></html>";
        #endregion

        /// <summary>
        /// Only the four context factories are kept here; every other dependency goes to the base
        /// class, which supplies _serviceProvider and _syncFusion.
        /// </summary>
        public BLLImpressao(
            IDbContextFactory<SmartDbPscContext> smartDbPscContext,
            IDbContextFactory<SmartDbRclContext> smartDbRclContext,
            IDbContextFactory<SmartDbOrpContext> smartDbOrpContext,
            IDbContextFactory<SmartDbPedidoExameContext> smartDbPedidoExameContext,
            RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext)
            : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {

            _smartDbPscContext = smartDbPscContext;
            _smartDbRclContext = smartDbRclContext;
            _smartDbOrpContext = smartDbOrpContext;
            _smartDbPedidoExameContext = smartDbPedidoExameContext;
        }


        /// <summary>
        /// Codes are compared exactly and case-sensitively, so "rcl" falls to the final branch. An
        /// unknown code does not throw: it returns a response whose base64 field holds an error
        /// text. Only the PSC branch awaits; the other builders run synchronously inside this async
        /// method.
        /// </summary>
        public async Task<DTOImpressaoResponse> Impressao(DTOImpressao dtoImpressao)
        {

            if (dtoImpressao.tipoRegistro == "REC")
            {
                return ImprimirReceita(dtoImpressao);

            }
            else if (dtoImpressao.tipoRegistro == "RCL")
            {
                return ImprimirRegistroClinico(dtoImpressao);

            }
            else if (dtoImpressao.tipoRegistro == "PSC")
            {
                // BLLPrescricao is resolved from the container on each call, not injected.
                BLLPrescricao bllPrescricao = _serviceProvider.GetRequiredService<BLLPrescricao>();
                return await bllPrescricao.ImprimirPrescricao(dtoImpressao);

            }
            else if (dtoImpressao.tipoRegistro == "MBU")
            {
                return ImprimirMedBurocracia(dtoImpressao);

            }
            else if (dtoImpressao.tipoRegistro == "ORP")
            {
                return ImprimirOrcamentoProvisorio(dtoImpressao);
            }
            else if (dtoImpressao.tipoRegistro == "AAM")
            {
                return ImprimirAAM(dtoImpressao);
            }
            else if (dtoImpressao.tipoRegistro == "RFD")
            {
                return ImprimirRelatorioFinalDespesaHospitalar(dtoImpressao);
            }
            else
            {
                // Callers have to check base64 for this error text, because it arrives in the same
                // field as real output.
                DTOImpressaoResponse result = new DTOImpressaoResponse();
                result.base64 = "ERRO - Documento não encontrado";
                result.tipoRegistro = dtoImpressao.tipoRegistro;
                return result;
            }
        }

        /// <summary>
        /// Items are printed one at a time in array order, and results keep that order. An empty
        /// array gives an empty list, and a failure in one item stops the rest.
        /// </summary>
        public async Task<List<DTOImpressaoResponse>> MultiplaImpressao(DTOImpressao[] dtoImpressao)
        {
            List<DTOImpressaoResponse> resultado = new List<DTOImpressaoResponse>();
            foreach (var item in dtoImpressao)
            {
                resultado.Add(await this.Impressao(item));
            }
            return resultado;
        }

        /// <summary>
        /// Builds a clinical-record print from a single record identified by patient, date/time,
        /// type code and code.
        /// </summary>
        public DTOImpressaoResponse ImprimirRegistroClinico(DTOImpressao dtoImpressao, bool sign = false, string hash = "", string chaveQrCode = "")
        {
            _sign = sign;
            _hash = hash;
            _chaveQrCode = chaveQrCode;
            DTORegistroClinico dTORegistroClinico = new DTORegistroClinico();
            DTOImpressaoResponse resultado = new DTOImpressaoResponse();

            BLLDescritor bLLDescritor = _serviceProvider.GetRequiredService<BLLDescritor>();
            BLLRegistroClinico bllRegistroClinico = _serviceProvider.GetRequiredService<BLLRegistroClinico>();

            // The null-forgiving operator does not guard Nullable.Value, so a missing RclPac or
            // RclDthr throws InvalidOperationException here.
            dTORegistroClinico.RclPac = dtoImpressao.RclPac!.Value;
            dTORegistroClinico.RclDthr = dtoImpressao.RclDthr!.Value;
            dTORegistroClinico.RclTpcod = dtoImpressao.RclTpcod!;
            dTORegistroClinico.RclCod = dtoImpressao.RclCod!;

            var listagemRegistroClinico = new List<DTORegistroClinico>
                {
                    dTORegistroClinico
                };

            // The lookup takes a list, so the single key is wrapped in one; the code below reads
            // element 0, so at least one result is required.
            var RegistroClinico = bllRegistroClinico.ObterLaudoRegistroClinico(listagemRegistroClinico);

            // Uses the first of three text fields that begins with an RTF header, in this order:
            // RclLaudoRtf, then RtfText, then RclTxt. The ordinal comparison means the prefix must
            // match byte for byte. If none match, regDetail keeps whatever the caller sent.
            if (RegistroClinico[0].RclLaudoRtf.StartsWith(@"{\rtf", StringComparison.Ordinal))
            {
                dtoImpressao.regDetail = RegistroClinico[0].RclLaudoRtf;
            }
            else if (RegistroClinico[0].RtfText.StartsWith(@"{\rtf", StringComparison.Ordinal))
            {
                dtoImpressao.regDetail = RegistroClinico[0].RtfText;
            }
            else if (RegistroClinico[0].RclTxt.StartsWith(@"{\rtf", StringComparison.Ordinal))
            {
                dtoImpressao.regDetail = RegistroClinico[0].RclTxt;
            }

            // Word boundaries make only standalone two-digit pairs match: "12:55" becomes "1255",
            // but "123:45" is unchanged because "23" follows another digit.
            dtoImpressao.regDetail = Regex.Replace(dtoImpressao.regDetail, @"\b(\d{2}):(\d{2})\b", "$1$2"); //remove ':' entre '12:55'

            // Each step returns the DTO it changes, so the order matters: header and footer, then
            // margins, then general fields, then type-specific fields, all before rendering.
            dtoImpressao = bLLDescritor.BuscarCabecalhoRodape(dtoImpressao);
            dtoImpressao = ObterMargensImpressao(dtoImpressao);
            dtoImpressao = TratarCampos(dtoImpressao.RclPac.Value, dtoImpressao);
            dtoImpressao = TratarCamposEspecificos(dtoImpressao);

            resultado.tipoRegistro = "RCL";

            resultado.base64 = _syncFusion.ConfigurarImpressao(dtoImpressao);

            return resultado;
        }
        /// <summary>
        /// Delegates to BLLPrescricao, which builds the printable text for one prescription row.
        /// </summary>
        public string montarTextoReceita(Psc psc)
        {
            using (SmartDbPscContext contextDb = _smartDbPscContext.CreateDbContext())
            {
                BLLPrescricao bllPrescricao = _serviceProvider.GetRequiredService<BLLPrescricao>();

                var regDetail = bllPrescricao.montarTextoReceitaImpressao(psc);
                return regDetail;
            }
        }
        /// <summary>
        /// A positive integration code sends the request to the stored external document.
        /// Otherwise, a ReceitaControleEspecial option equal to true picks the special-control
        /// layout. The RTF builder below runs only when neither applies, and only then are the
        /// signing fields set.
        /// </summary>
        public DTOImpressaoResponse ImprimirReceita(DTOImpressao dtoImpressao, bool sign = false, string hash = "", string chaveQrCode = "")
        {
            if (dtoImpressao.ApmCodIntegraNexodata != null && dtoImpressao.ApmCodIntegraNexodata > 0)
            {
                return ImprimirReceitaExterna(dtoImpressao);
            }

            if (dtoImpressao.Opcoes != null)
            {
                if (dtoImpressao.Opcoes.ReceitaControleEspecial != null && dtoImpressao.Opcoes.ReceitaControleEspecial == true)
                {
                    return ImprimirReceitaControleEspecial(dtoImpressao);
                }
            }

            _sign = sign;
            _hash = hash;
            _chaveQrCode = chaveQrCode;
            SmartDbPscContext contextDb = _smartDbPscContext.CreateDbContext();

            string regDetalhes = "";

            BLLDescritor bLLDescritor = _serviceProvider.GetRequiredService<BLLDescritor>();

            dtoImpressao = bLLDescritor.BuscarCabecalhoRodape(dtoImpressao);
            dtoImpressao = ObterMargensImpressao(dtoImpressao);


            // Collects every prescription row whose patient, hospital and appointment number match
            // the request. Each row's text is followed by four RTF line breaks to separate the
            // prescriptions.
            foreach (Psc psc in contextDb.Pscs.Where(x => x.PscPac == dtoImpressao.ApmPac && x.PscHsp == dtoImpressao.ApmHsp && x.PscApm == dtoImpressao.ApmNum).ToList())
            {
                regDetalhes += montarTextoReceita(psc) + " \\line \\line \\line \\line ";
            }

            // Windows line endings become RTF \line controls so that breaks survive inside the RTF
            // body.
            regDetalhes = regDetalhes.Replace("\r\n", " \\line ");
            // Wraps the collected text in a minimal RTF header, so ConfigurarImpressao always gets
            // an RTF document, even an empty one when no rows matched.
            dtoImpressao.regDetail = @"{\rtf1\ansi\ " + regDetalhes + "}";

            // ApmPac must have a value at this point or .Value throws.
            dtoImpressao = TratarCampos(dtoImpressao.ApmPac!.Value, dtoImpressao);
            dtoImpressao = TratarCamposEspecificos(dtoImpressao);

            return new DTOImpressaoResponse
            {
                tipoRegistro = "REC",

                base64 = _syncFusion.ConfigurarImpressao(dtoImpressao)
            };
        }

        /// <summary>
        /// Returns a stored PDF instead of rendering one. The record is looked up by integration id
        /// with type "RECEITA", and a missing record raises a warning exception.
        /// </summary>
        private DTOImpressaoResponse ImprimirReceitaExterna(DTOImpressao dtoImpressao)
        {
            using (SmartDbPscContext contextDb = _smartDbPscContext.CreateDbContext())
            {
                // Rejects a zero or negative code with a warning. Through ImprimirReceita the code
                // is already positive when it gets here.
                if (dtoImpressao.ApmCodIntegraNexodata <= 0)
                {
                    throw new SmartWarningException("Parâmetro Código Integração inválido.");
                }

                var arquivo = contextDb!.NexoDocs!.Where(x => x.NexoDocId == dtoImpressao.ApmCodIntegraNexodata && x.NexoDocTipo == "RECEITA").Select(x => x.NexoDocPdf).ToList().FirstOrDefault();
                if (arquivo == null)
                {
                    throw new SmartWarningException("Documento externo não encontrado.");
                }

                // By default, the raw stored bytes are encoded as they are.
                var base64 = Convert.ToBase64String(arquivo);
                // The bytes are also read as UTF-16 text, to catch content that was saved as
                // base64 text instead of binary.
                var str = System.Text.Encoding.Unicode.GetString(arquivo);

                // If that text passes the base64 check, it is decoded and re-encoded. The response
                // then carries the base64 of the real document, not base64 of base64 text.
                if (UtilFormatarDados.IsBase64StringReceita(str))
                {
                    base64 = Convert.ToBase64String((Convert.FromBase64String(str)));
                }

                return new DTOImpressaoResponse
                {
                    tipoRegistro = "REC",
                    base64 = base64
                };
            }
        }
    }
}
