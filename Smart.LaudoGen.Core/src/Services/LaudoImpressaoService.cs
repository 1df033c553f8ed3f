/*
 * Builds the printable PDF for a clinical record or a medical certificate and returns it as Base64
 * inside a LaudoProcessadoResult. The public methods pick the body RTF and look up header, footer
 * and detail bands in the Cabs table. They load page size and margins, fill placeholders in each
 * band and pass the four RTF pieces to the PDF generator. The LaudoContexto passed in is shared
 * state: steps write RegistroClinico, Servico, PplId, margins and PreservarMargensCorpo into it,
 * and later steps read them, so the order of calls matters. Each query opens and disposes its own
 * context from a factory. Failures come back as error results rather than exceptions.
 */
using System.Collections.Concurrent;
using Smart.Application.Interfaces;
using Smart.Application.Services.LaudoGen;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.LaudoGen.Core.Rtf;
using Smart.Util;

namespace Smart.LaudoGen.Core.Services;

/// <summary>
/// Serviço responsável pela geração de laudos para impressão.
/// Orquestra a busca, processamento e tratamento dos laudos.
/// </summary>
public class LaudoImpressaoService : ILaudoImpressaoService
{
    /// <summary>
    /// Three context factories are held: the descriptor context (Cabs, Osms, Smms), the RCL context
    /// (records, patients, services, hospitalizations) and the main context (Ppls). A new context
    /// is created for each lookup and disposed at the end of the method.
    /// </summary>
    private readonly ILaudoProcessorService _laudoProcessor;
    private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;
    private readonly IDbContextFactory<SmartDbRclContext> _rclContextFactory;
    private readonly SmartDbContextFactory _dbFactory;
    private readonly ILaudoRtfPlaceholderService _rtfService;
    private readonly ILaudoPdfGenerator _pdfGenerator;
    private readonly IIni _ini;

    public LaudoImpressaoService(
        ILaudoProcessorService laudoProcessor,
        IDbContextFactory<SmartDbDescritorContext> descritorContextFactory,
        IDbContextFactory<SmartDbRclContext> rclContextFactory,
        SmartDbContextFactory dbFactory,
        ILaudoRtfPlaceholderService rtfService,
        ILaudoPdfGenerator pdfGenerator,
        IIni ini)
    {
        _laudoProcessor = laudoProcessor;
        _descritorContextFactory = descritorContextFactory;
        _rclContextFactory = rclContextFactory;
        _dbFactory = dbFactory;
        _rtfService = rtfService;
        _pdfGenerator = pdfGenerator;
        _ini = ini;
    }

    /// <summary>
    /// Gera laudo completo para impressão a partir do contexto original.
    /// Carrega dados do registro clínico se não fornecidos no contexto.
    /// </summary>
    public async Task<LaudoProcessadoResult> GerarImpressaoRegistroClinico(LaudoContexto contexto)
    {
        // Any exception from loading, processing or lookups becomes an error result carrying the
        // exception message. PDF conversion has its own narrower catch in GerarPdfResultado.
        try
        {
            // 1. Carrega dados do registro clínico se não fornecidos
            if (contexto.RegistroClinico == null)
            {
                // The record is loaded only when the caller did not supply one. A caller that
                // supplies RegistroClinico must also supply Servico, or the report-type check
                // below fails.
                var resultadoCarga = await CarregarDadosRegistroClinico(contexto);
                if (!resultadoCarga.Sucesso)
                    return resultadoCarga;
            }

            // 2. Identifica o tipo de laudo do serviço
            var smkLd = contexto.Servico?.SmkLd ?? "";
            // Without SmkLd the processor cannot choose a report type, so the flow stops before
            // calling it.
            if (string.IsNullOrEmpty(smkLd))
                return LaudoProcessadoResult.CriarErro("Tipo de laudo não encontrado no serviço.");

            // Processa o laudo para obter o RTF completo
            var resultado = await _laudoProcessor.ProcessarLaudo(smkLd, contexto);

            // Processor failures are returned unchanged to the caller.
            if (!resultado.Sucesso)
                return resultado;

            // 3. Determina o conteúdo RTF principal (corpo)
            var rtfCorpo = resultado.RtfCorpo ?? resultado.RtfFinal;

            // The body is chosen in this order: RtfCorpo, then RtfFinal, then the record's
            // RclLaudoRtf if it is valid RTF, and finally the plain RclTxt.
            if (string.IsNullOrEmpty(rtfCorpo))
            {
                // Fallback: tenta usar RclLaudoRtf ou converter RclTxt para RTF
                var rtf = contexto.RegistroClinico?.RclLaudoRtf;
                rtfCorpo = RtfUtil.EhRtfValido(rtf) ? rtf : "";

                if (string.IsNullOrEmpty(rtfCorpo))
                    rtfCorpo = contexto.RegistroClinico?.RclTxt ?? "";
            }

            if (string.IsNullOrEmpty(rtfCorpo))
                return LaudoProcessadoResult.CriarErro($"Exame {contexto.RclCod} não possui RTF, não é possível continuar o processo.");

            // Plain text, such as RclTxt, is wrapped as RTF so every later pipeline step receives
            // RTF.
            if (!RtfUtil.EhRtf(rtfCorpo))
                rtfCorpo = RtfUtil.ConverterTextoParaRtf(rtfCorpo);

            rtfCorpo = LaudoRtfPipeline.PreProcessarCorpo(rtfCorpo);

            // 4. Busca cabeçalho e rodapé das TAB_CAB
            var (rtfCab, rtfRod, rtfDetalhe, pplIdCabecalho, ehAtestado) = await BuscarCabecalhoRodape(contexto);

            // The header's page layout id replaces the context's PplId only when one was found, so
            // a caller-provided PplId survives when the header has none.
            if (pplIdCabecalho.HasValue)
                contexto.PplId = pplIdCabecalho;

            // 5. Carrega margens da página
            await CarregarMargens(contexto);
            // ehAtestado is true when the record's sample observation names an ATD header; in that
            // case the body keeps its own margins.
            contexto.PreservarMargensCorpo = ehAtestado;

            // 6. Processa campos dinâmicos (placeholders) no RTF de saída final
            // Isso garante que laudos que usam LaudoRtfPlaceholder recebam os dados atualizados do registro clínico
            rtfCorpo = LaudoRtfPipeline.LimparBanda(await TratarCamposGenericos(rtfCorpo, contexto));
            rtfCab = LaudoRtfPipeline.LimparBanda(await TratarCamposGenericos(rtfCab, contexto));
            rtfRod = LaudoRtfPipeline.LimparBanda(await TratarCamposGenericos(rtfRod, contexto));
            rtfDetalhe = LaudoRtfPipeline.LimparBanda(await TratarCamposGenericos(rtfDetalhe, contexto));

            rtfCorpo = await TratarCamposEspecificos(rtfCorpo, contexto);
            rtfCab = await TratarCamposEspecificos(rtfCab, contexto);
            rtfRod = await TratarCamposEspecificos(rtfRod, contexto);
            rtfDetalhe = await TratarCamposEspecificos(rtfDetalhe, contexto);

            // The detail band is appended only after both placeholder passes, so its fields are
            // already resolved. It is empty when FIM_TEXTO is disabled or the header is of ATD
            // type.
            rtfCorpo = LaudoRtfPipeline.ConcatenarDetalheNoCorpo(rtfCorpo, rtfDetalhe);
            rtfCorpo = LaudoRtfPipeline.PosProcessarCorpo(rtfCorpo);
            rtfCab = LaudoRtfPipeline.FinalizarBanda(rtfCab);
            rtfRod = LaudoRtfPipeline.FinalizarBanda(rtfRod);

            return GerarPdfResultado(contexto, rtfCorpo, rtfCab, rtfRod);
        }
        catch (Exception ex)
        {
            return LaudoProcessadoResult.CriarErro($"Erro ao gerar impressão: {ex.Message}");
        }
    }

    /// <summary>
    /// Gera um PDF para impressão de um Atestado Médico.
    /// Reutiliza o fluxo de RTF e margens usando a tabela RCL para o corpo.
    /// </summary>
    public async Task<LaudoProcessadoResult> GerarImpressaoAtestado(LaudoContexto contexto)
    {
        try
        {
            // Unlike the clinical-record flow, the record is read directly by its full key. No
            // linked doctor is required, and Paciente, Servico and Prestador are not loaded.
            using var rclContext = _rclContextFactory.CreateDbContext();

            var rcl = await rclContext.Rcls.AsNoTracking()
                .FirstOrDefaultAsync(x => x.RclPac == contexto.RclPac &&
                                          x.RclTpcod == contexto.RclTpcod &&
                                          x.RclCod == contexto.RclCod &&
                                          x.RclDthr == contexto.RclDthr);

            // A missing record and a whitespace-only RTF are both reported as missing content.
            if (rcl == null || string.IsNullOrWhiteSpace(rcl.RclLaudoRtf))
                return LaudoProcessadoResult.CriarErro("Atestado não encontrado ou sem conteúdo.");

            // Define o contexto para o pipeline de placeholders (CarregaDadosOsNoRtf, CarregaDadosPrestadorNoRtf, etc)
            contexto.RegistroClinico = rcl;
            contexto.TipoRegistro = "RCL";

            // The certificate body is the stored RTF as-is, only unwrapped. It skips
            // pre-processing and the placeholder passes; only the header and footer get
            // placeholders.
            string rtfCorpo = LaudoRtfPipeline.DesembalarRtfComAspasEnvolventes(rcl.RclLaudoRtf);

            // The header name comes from RclObsAmostra. encontrou is false when that name is blank
            // or no ATD header band (C) exists for it.
            var (rtfCab, rtfRod, pplId, encontrou) = await BuscarCabecalhoRodapeAtestado(rcl.RclObsAmostra);
            if (!encontrou)
                return LaudoProcessadoResult.CriarErro("O texto do atestado não foi encontrado.");

            if (pplId.HasValue)
                contexto.PplId = pplId;

            await CarregarMargens(contexto);
            // Certificates always preserve the body's margins, whatever the header says.
            contexto.PreservarMargensCorpo = true;

            rtfCorpo = LaudoRtfPipeline.PosProcessarCorpo(rtfCorpo);

            // Processa campos genéricos e específicos no cabeçalho e rodapé
            rtfCab = LaudoRtfPipeline.LimparBanda(await TratarCamposGenericos(rtfCab, contexto));
            rtfRod = LaudoRtfPipeline.LimparBanda(await TratarCamposGenericos(rtfRod, contexto));
            
            rtfCab = await TratarCamposEspecificos(rtfCab, contexto);
            rtfRod = await TratarCamposEspecificos(rtfRod, contexto);

            rtfCab = LaudoRtfPipeline.FinalizarBanda(rtfCab);
            rtfRod = LaudoRtfPipeline.FinalizarBanda(rtfRod);

            return GerarPdfResultado(contexto, rtfCorpo, rtfCab, rtfRod);
        }
        catch (Exception ex)
        {
            return LaudoProcessadoResult.CriarErro($"Erro ao gerar impressão de atestado: {ex.Message}");
        }
    }

    #region Métodos Privados

    /// <summary>
    /// Carrega dados do registro clínico do BD para o contexto.
    /// </summary>
    private async Task<LaudoProcessadoResult> CarregarDadosRegistroClinico(LaudoContexto contexto)
    {
        // The patient join is an inner join, so a record with no matching patient is reported as
        // not found. The service join is a left join on code and type, so Servico may be null.
        using var rclContext = _rclContextFactory.CreateDbContext();

        var resultado = await (from rcl in rclContext.Rcls.AsNoTracking()
                               join pac in rclContext.Pacs.AsNoTracking() on rcl.RclPac equals pac.PacReg
                               join smk in rclContext.Smks.AsNoTracking()
                                   on new { cod = rcl.RclCod, tipo = rcl.RclTpcod }
                                   equals new { cod = smk.SmkCod, tipo = smk.SmkTipo } into smkJoin
                               from smk in smkJoin.DefaultIfEmpty()
                               where rcl.RclPac == contexto.RclPac 
                                     && rcl.RclTpcod == contexto.RclTpcod 
                                     && rcl.RclCod == contexto.RclCod 
                                     && rcl.RclDthr == contexto.RclDthr
                               select new { Rcl = rcl, Pac = pac, Smk = smk })
            .FirstOrDefaultAsync();

        if (resultado?.Rcl == null)
            return LaudoProcessadoResult.CriarErro("Registro não encontrado com as chaves fornecidas.");

        // A null or zero doctor stops the load with the NaoPodeGerarEntreguePeloMedico flag set,
        // and the context is left unfilled.
        if (resultado.Rcl.RclMed == null || resultado.Rcl.RclMed == 0)
        {
            return new LaudoProcessadoResult
            {
                Sucesso = false,
                NaoPodeGerarEntreguePeloMedico = true,
                Erro = "Nenhum médico vinculado a este registro clínico.\n\nPor favor, vincule um médico em 'Gestão de Sinais' para prosseguir."
            };
        }

        // Preenche o contexto
        contexto.RegistroClinico = resultado.Rcl;
        contexto.Paciente = resultado.Pac;
        contexto.Servico = resultado.Smk;

        // Busca a identidade (PSV) do prestador/médico
        if (resultado.Rcl.RclMed > 0)
        {
            // Prestador stays null when no PSV row matches the doctor code. Negative doctor codes
            // skip this lookup.
            var psv = await rclContext.Psvs.AsNoTracking().FirstOrDefaultAsync(p => p.PsvCod == resultado.Rcl.RclMed);
            contexto.Prestador = psv;
        }

        return new LaudoProcessadoResult { Sucesso = true };
    }

    /// <summary>
    /// Busca cabeçalho e rodapé das TAB_CAB. Setor efetivo do exame vem da SMM (setor de execução);
    /// o tipo de cabeçalho vem de OSM.OSM_ATEND (padrão "LDO").
    /// Retorna: cabeçalho, rodapé, detalhe e pplId associado ao cabeçalho.
    /// </summary>
    private async Task<(string cabecalho, string rodape, string detalhe, int? pplId, bool ehCabecalhoAtestado)> BuscarCabecalhoRodape(LaudoContexto contexto)
    {
        using var descritorContext = _descritorContextFactory.CreateDbContext();

        // Defaults used when nothing is found: empty RTF for header and footer, an empty detail
        // and no layout id.
        string cabecalho = RtfUtil.rtfVazio;
        string rodape = RtfUtil.rtfVazio;
        string detalhe = "";
        int? pplIdCabecalho = null;

        var rcl = contexto.RegistroClinico;
        if (rcl == null)
            return (cabecalho, rodape, detalhe, pplIdCabecalho, false);

        // A certificate header takes priority over both strategies below. The detail is then
        // empty, and the final true makes the caller preserve body margins.
        if (await EhCabecalhoAtestadoAsync(descritorContext, rcl.RclObsAmostra))
        {
            var (c, r, p, _) = await BuscarCabecalhoRodapeAtestado(rcl.RclObsAmostra);
            return (c, r, "", p, true);
        }

        var smkLd = contexto.Servico?.SmkLd ?? "";
        // FIM_TEXTO decides whether the D band is returned as detail text to append to the body.
        var carregarDetalhe = await FimTextoHabilitado();

        // Tipo de cabeçalho: OSM.OSM_ATEND > "LDO"
        string sOsmAtend = "LDO";
        string sOsmAtendOriginal = "LDO";
        // sOsmAtendOriginal keeps the OS attendance type before TipoCabecalhoSetor may rewrite it,
        // so the search can retry with it.
        if (rcl.RclOsm.HasValue)
        {
            var osm = await descritorContext.Osms.AsNoTracking()
                .FirstOrDefaultAsync(p => p.OsmSerie == rcl.RclOsmSerie && p.OsmNum == rcl.RclOsm);
            if (osm != null)
            {
                sOsmAtend = osm.OsmAtend ?? "LDO";
                sOsmAtendOriginal = sOsmAtend;
            }
        }
        sOsmAtend = PapelLaudo.TipoCabecalhoSetor(smkLd, sOsmAtend);

        // Estratégia 1: busca por SMK_CAB_NOME (voltado para serviços cadastrados, geralmente tipo LDS)
        var smkCabNome = contexto.Servico?.SmkCabNome;
        // Strategy 1 uses LDS rows named by the service. Band C is the header, R the footer and D
        // the detail; the layout id comes from the C or D band through PplIdDasBandas.
        if (!string.IsNullOrEmpty(smkCabNome))
        {
            var cabs = await descritorContext.Cabs.AsNoTracking()
                .Where(c => c.CabNome == smkCabNome && c.CabTipo == "LDS")
                .ToListAsync();

            if (cabs.Count > 0)
            {
                var cabecalhoLds = cabs.FirstOrDefault(c => c.CabBanda == "C");
                var rodapeLds = cabs.FirstOrDefault(c => c.CabBanda == "D");
                cabecalho = cabecalhoLds?.CabTexto ?? RtfUtil.rtfVazio;
                rodape = cabs.FirstOrDefault(c => c.CabBanda == "R")?.CabTexto ?? RtfUtil.rtfVazio;
                pplIdCabecalho = PapelLaudo.PplIdDasBandas(cabecalhoLds, rodapeLds);
                if (carregarDetalhe)
                    detalhe = rodapeLds?.CabTexto ?? "";
            }
        }

        // Estratégia 2: busca por código do setor e tipo de laudo (fallback clássico)
        if (cabecalho == RtfUtil.rtfVazio)
        {
            // Strategy 2 also runs when strategy 1 found rows but no usable C text. The execution
            // sector becomes "999" when the record has no OS series or number, or no SMM row or
            // sector exists.
            string sSetorExec = "";
            if ((rcl.RclOsmSerie ?? 0) > 0)
            {
                sSetorExec = rcl.RclOsm.HasValue
                    ? await descritorContext.Smms.AsNoTracking()
                        .Where(s => s.SmmOsmSerie == rcl.RclOsmSerie && s.SmmOsm == rcl.RclOsm && s.SmmNum == rcl.RclSmm)
                        .Select(s => s.SmmStr)
                        .FirstOrDefaultAsync() ?? "999"
                    : "999";
            }
            else
            {
                sSetorExec = "999";
            }

            // Rows of the exact sector and of the generic sector "999" are both fetched.
            // BandaDoSetor then picks one row per band for sSetorExec.
            var cabs = await descritorContext.Cabs.AsNoTracking()
                .Where(c => (c.CabStrCod == sSetorExec || c.CabStrCod == "999") && c.CabTipo == sOsmAtend)
                .ToListAsync();

            // If the rewritten type has no rows, the search retries with the OS's own type. For
            // example, a rewritten type with no Cabs rows falls back to the original "LDO" rows.
            if (cabs.Count == 0 && sOsmAtend != sOsmAtendOriginal)
            {
                cabs = await descritorContext.Cabs.AsNoTracking()
                    .Where(c => (c.CabStrCod == sSetorExec || c.CabStrCod == "999")
                                && c.CabTipo == sOsmAtendOriginal)
                    .ToListAsync();
            }

            if (cabs.Count > 0)
            {
                var cabC = PapelLaudo.BandaDoSetor(cabs, "C", sSetorExec);
                var cabR = PapelLaudo.BandaDoSetor(cabs, "R", sSetorExec);
                var cabD = PapelLaudo.BandaDoSetor(cabs, "D", sSetorExec);
                cabecalho = cabC?.CabTexto ?? RtfUtil.rtfVazio;
                rodape = cabR?.CabTexto ?? RtfUtil.rtfVazio;
                pplIdCabecalho = PapelLaudo.PplIdDasBandas(cabC, cabD);
                if (carregarDetalhe)
                    detalhe = cabD?.CabTexto ?? "";
            }
        }

        return (cabecalho, rodape, detalhe, pplIdCabecalho, false);
    }

    private async Task<bool> FimTextoHabilitado()
    {
        // The default is "S". After trimming, an "s" in either case enables the detail; any other
        // value disables it.
        var valor = await _ini.GetIni("LAUDOS", "FIM_TEXTO", "S");
        return string.Equals(valor?.Trim(), "S", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Carrega margens da página do PPL (Papel Padrão Laudo).
    /// </summary>
    private async Task CarregarMargens(LaudoContexto contexto)
    {
        // Without a layout id the margins already in the context are kept. The same happens when
        // the Ppl row is missing.
        if (!contexto.PplId.HasValue)
            return;

        using var dbContext = _dbFactory.CreateDbContext<SmartDbContext>();

        var ppl = await dbContext.Ppls.AsNoTracking()
            .FirstOrDefaultAsync(p => p.PplId == contexto.PplId);

        if (ppl != null)
        {
            contexto.PplAltura = ppl.PplAltura;
            contexto.PplLargura = ppl.PplLargura;
            contexto.PplMSup = ppl.PplMSup;
            contexto.PplMEsq = ppl.PplMEsq;
            contexto.PplMDir = ppl.PplMDir;
            contexto.PplMInf = ppl.PplMInf;
        }
    }

    /// <summary>
    /// Trata campos genéricos no RTF (usuário, data/hora, papel timbrado, OS, etc.).
    /// </summary>
    private async Task<string> TratarCamposGenericos(string rtf, LaudoContexto contexto)
    {
        // Empty bands, often the detail, skip all placeholder passes.
        if (string.IsNullOrEmpty(rtf))
            return rtf;

        var rcl = contexto.RegistroClinico;
        // The passes run in order: generic, patient, provider, OS. Null user, hash and QR key are
        // sent as empty strings, and a missing doctor as 0.
        rtf = await _rtfService.CarregaDadosGenericosNoRtf(rtf, contexto.UsuarioCod, rcl);
        rtf = await _rtfService.CarregaDadosPacienteNoRtf(rtf, contexto.RclPac);
        rtf = await _rtfService.CarregaDadosPrestadorNoRtf(rtf, contexto.UsuarioCod ?? "", contexto.RclPac, 
            contexto.Sign, contexto.Hash ?? "", contexto.ChaveQrCode ?? "", rcl?.RclMed ?? 0);
        rtf = await _rtfService.CarregaDadosOsNoRtf(rtf, rcl, contexto.Servico);

        return rtf;
    }

    /// <summary>
    /// Trata campos específicos no RTF (internação/DCE).
    /// </summary>
    private async Task<string> TratarCamposEspecificos(string rtf, LaudoContexto contexto)
    {
        // Skipped when there is no record, since the DCE fields need the record key.
        if (string.IsNullOrEmpty(rtf) || contexto.RegistroClinico == null)
            return rtf;

        using var rclContext = _rclContextFactory.CreateDbContext();

        // Processa internação (DCE)
        var hspNum = 0;
        // Only active hospitalizations (status "A") are used, and the highest number wins. For
        // example, active 12 and 15 give 15; none gives 0.
        var hsps = await rclContext.Hsps.AsNoTracking()
            .Where(h => h.HspPac == contexto.RclPac && h.HspStat == "A")
            .ToListAsync();

        if (hsps.Count > 0)
            hspNum = hsps.Max(h => h.HspNum);

        rtf = await _rtfService.CarregaDceRtf(rtf, contexto.RclPac, contexto.RclTpcod, contexto.RclCod, contexto.RclDthr, hspNum);
        return rtf;
    }

    /// <summary>
    /// Gera resultado final com PDF em Base64.
    /// </summary>
    private LaudoProcessadoResult GerarPdfResultado(LaudoContexto contexto, string rtfCorpo, string rtfCab, string rtfRod)
    {
        string base64;
        try
        {
            // Page size, PPL margins, point margins and the preserve flag are copied from the
            // context into the generator input unchanged.
            base64 = _pdfGenerator.GerarPdfBase64(new LaudoPdfInput
            {
                TipoRegistro = contexto.TipoRegistro,
                RegDetail = rtfCorpo,
                RegCab = rtfCab,
                RegRod = rtfRod,
                PplId = contexto.PplId,
                PplAltura = contexto.PplAltura,
                PplLargura = contexto.PplLargura,
                PplMDir = contexto.PplMDir,
                PplMEsq = contexto.PplMEsq,
                PplMSup = contexto.PplMSup,
                PplMInf = contexto.PplMInf,
                MargemEsquerdaPt = contexto.MargemEsquerdaPt,
                MargemDireitaPt = contexto.MargemDireitaPt,
                MargemSuperiorPt = contexto.MargemSuperiorPt,
                MargemInferiorPt = contexto.MargemInferiorPt,
                PreservarMargensCorpo = contexto.PreservarMargensCorpo
            });
        }
        catch (Exception ex) when (ex is IndexOutOfRangeException or NullReferenceException)
        {
            // Only index and null-reference failures become this generic message. Other exceptions
            // propagate to the public method's catch, which includes the exception message.
            return LaudoProcessadoResult.CriarErro($"Falha ao converter RTF em PDF.");
        }

        // The RTF pieces actually sent to the generator are returned alongside the PDF.
        return new LaudoProcessadoResult
        {
            Sucesso = true,
            Base64 = base64,
            TipoRegistro = contexto.TipoRegistro,
            RtfCorpo = rtfCorpo,
            RtfCabecalho = rtfCab,
            RtfRodape = rtfRod
        };
    }

    /// <summary>
    /// Verifica se o texto da observação da amostra corresponde a um cabeçalho de atestado.
    /// </summary>
    private static async Task<bool> EhCabecalhoAtestadoAsync(SmartDbDescritorContext descritorContext, string? obsAmostra)
    {
        // The name is trimmed, and a blank name returns false without querying. A match needs an
        // ATD row for sector "999" with band C.
        var nome = obsAmostra?.Trim() ?? "";
        if (string.IsNullOrEmpty(nome))
            return false;

        return await descritorContext.Cabs.AsNoTracking()
            .AnyAsync(c => c.CabStrCod == "999" && c.CabBanda == "C" && c.CabNome == nome && c.CabTipo == "ATD");
    }

    /// <summary>
    /// Busca o cabeçalho e rodapé das TAB_CAB usando a observação da amostra (nome do cabeçalho).
    /// Usado pela impressão de atestado médico.
    /// </summary>
    private async Task<(string cabecalho, string rodape, int? pplId, bool encontrou)> BuscarCabecalhoRodapeAtestado(string? cabNome)
    {
        using var descritorContext = _descritorContextFactory.CreateDbContext();

        // Trimming matches EhCabecalhoAtestadoAsync, so any name that test accepts also finds its
        // header here.
        var nome = cabNome?.Trim() ?? "";
        if (string.IsNullOrEmpty(nome))
            return (RtfUtil.rtfVazio, RtfUtil.rtfVazio, null, false);

        var topo = await descritorContext.Cabs.AsNoTracking()
            .Where(c => c.CabTipo == "ATD" && c.CabStrCod == "999" && c.CabBanda == "C" && c.CabNome == nome)
            .Select(c => new { c.CabTexto, c.CabPplId })
            .FirstOrDefaultAsync();

        if (topo == null)
            return (RtfUtil.rtfVazio, RtfUtil.rtfVazio, null, false);

        var cabecalho = topo.CabTexto ?? RtfUtil.rtfVazio;
        // Only a positive header layout id counts. Otherwise the D band's id is tried; for
        // example, C with 0 and D with 7 gives 7, and no positive value gives null.
        var pplId = topo.CabPplId > 0 ? topo.CabPplId : null;

        if (pplId == null)
        {
            pplId = await descritorContext.Cabs.AsNoTracking()
                .Where(c => c.CabTipo == "ATD" && c.CabStrCod == "999" && c.CabBanda == "D" && c.CabNome == nome)
                .Select(c => c.CabPplId)
                .FirstOrDefaultAsync();
            if (pplId is null or <= 0)
                pplId = null;
        }

        var rodape = await descritorContext.Cabs.AsNoTracking()
            .Where(c => c.CabTipo == "ATD" && c.CabStrCod == "999" && c.CabBanda == "R" && c.CabNome == nome)
            .Select(c => c.CabTexto)
            .FirstOrDefaultAsync();

        // A missing footer, or header or footer text that is not valid RTF, becomes empty RTF.
        // encontrou stays true even when both texts end up empty.
        if (string.IsNullOrEmpty(rodape))
            rodape = RtfUtil.rtfVazio;

        if (!RtfUtil.EhRtfValido(cabecalho))
            cabecalho = RtfUtil.rtfVazio;

        if (!RtfUtil.EhRtfValido(rodape))
            rodape = RtfUtil.rtfVazio;

        return (cabecalho, rodape, pplId, true);
    }


    #endregion
}
