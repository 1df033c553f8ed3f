/*
 * Runs the shared report pipeline that every strategy goes through. Processar validates the key
 * fields on the LaudoContexto, loads the clinical record and its service from the RCL database
 * onto that context, calls the subclass's ProcessarLaudoEspecifico, and then replaces the standard
 * @ placeholders in the RTF it returns. Each stage returns a LaudoProcessadoResult, and the
 * pipeline stops at the first one that fails. The context is the shared state: preprocessing fills
 * RegistroClinico and Servico, and later stages read them. BuscarRcds builds a map from
 * placeholder tag to value out of the record's detail rows and its RclTxt text, using a per-call
 * cache of attributes, images and rendered figures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.LaudoGen.Core.Services;
using Smart.Util;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Classe base para estratégias de geração de laudos
    /// Contém a lógica comum compartilhada entre todos os tipos de laudo
    /// </summary>
    public abstract partial class LaudoGenerationStrategyBase : ILaudoGenerationStrategy
    {
        #region Propriedades Protegidas
        
        /// <summary>
        /// Serviço de manipulação de placeholders RTF
        /// </summary>
        protected readonly ILaudoRtfPlaceholderService _rtfService;
        
        /// <summary>
        /// Context do banco de dados RCL
        /// </summary>
        protected readonly IDbContextFactory<SmartDbRclContext> _rclContextFactory;
        
        /// <summary>
        /// Context do banco de dados Prestador
        /// </summary>
        protected readonly IDbContextFactory<SmartDbPrestadorContext> _prestadorContextFactory;

        #endregion

        #region Propriedades Públicas
        
        /// <summary>
        /// Tipo de laudo suportado por esta estratégia (01, 02, 03, etc.)
        /// Deve ser implementado pelas classes derivadas
        /// </summary>
        public abstract string TipoLaudo { get; }
        
        #endregion

        #region Métodos Abstratos
        
        /// <summary>
        /// Implementação específica do processamento do laudo
        /// Diferente para cada tipo/layout de laudo
        /// </summary>
        /// <param name="contexto">Contexto com todas as informações necessárias</param>
        /// <returns>Resultado do processamento específico</returns>
        protected abstract Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto);

        #endregion

        #region Construtor
        
        /// <summary>
        /// Construtor da estratégia base
        /// </summary>
        /// <param name="rtfService">Serviço de placeholders RTF</param>
        /// <param name="rclContextFactory">Context do banco RCL</param>
        /// <param name="prestadorContextFactory">Context do banco Prestador</param>
        protected LaudoGenerationStrategyBase(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> rclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory)
        {
            // All three dependencies are required, so construction fails at once rather than at
            // first use inside a later stage.
            _rtfService = rtfService ?? throw new ArgumentNullException(nameof(rtfService));
            _rclContextFactory = rclContextFactory ?? throw new ArgumentNullException(nameof(rclContextFactory));
            _prestadorContextFactory = prestadorContextFactory ?? throw new ArgumentNullException(nameof(prestadorContextFactory));
        }

        #endregion

        #region Métodos Públicos
        
        /// <summary>
        /// Processa um laudo usando a lógica específica da estratégia
        /// </summary>
        /// <param name="contexto">Contexto para processamento do laudo</param>
        /// <returns>Resultado do processamento</returns>
        public virtual async Task<LaudoProcessadoResult> Processar(LaudoContexto contexto)
        {
            // Any exception from a stage, including database errors during loading or a null
            // context, is caught below and returned as an error result, so callers get a result
            // object instead of an exception.
            try
            {
                // 1. VALIDAÇÕES COMUNS
                var validacao = ValidarContexto(contexto);
                // Validation failures return the result carrying every collected message, and no
                // database access happens until this check passes.
                if (!validacao.Sucesso)
                {
                    return validacao;
                }

                // 2. PRÉ-PROCESSAMENTO COMUM
                var preProcessamento = await PreprocessarContexto(contexto);
                // Stops here when the record cannot be found, so ProcessarLaudoEspecifico can rely
                // on contexto.RegistroClinico being set.
                if (!preProcessamento.Sucesso)
                {
                    return preProcessamento;
                }

                // 3. PROCESSAMENTO ESPECÍFICO (implementado pela classe derivada)
                var resultadoEspecifico = await ProcessarLaudoEspecifico(contexto);
                // A failed subclass result is returned as is, and placeholder replacement is
                // skipped.
                if (!resultadoEspecifico.Sucesso)
                {
                    return resultadoEspecifico;
                }

                // 4. PÓS-PROCESSAMENTO COMUM
                var posProcessamento = PosProcessarLaudo(resultadoEspecifico.RtfFinal, contexto);
                
                return posProcessamento.Sucesso ? posProcessamento : posProcessamento;
            }
            catch (Exception ex)
            {
                // The type code and the exception message are embedded in the text; for example, a
                // failure in the hemogram strategy reads "Erro ao processar laudo tipo 04: "
                // followed by the message.
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo tipo {TipoLaudo}: {ex.Message}");
            }
        }

        #endregion

        #region Métodos Protegidos
        
        /// <summary>
        /// Validações comuns para todos os tipos de laudo
        /// </summary>
        /// <param name="contexto">Contexto a ser validado</param>
        /// <returns>Resultado da validação</returns>
        protected virtual LaudoProcessadoResult ValidarContexto(LaudoContexto contexto)
        {
            // Collects every missing key instead of stopping at the first one, so a single call
            // can report, for example, both an empty RclCod and a zero RclPac.
            var erros = new List<string>();

            if (string.IsNullOrWhiteSpace(contexto.RclCod))
                erros.Add("Codigo do registro clínico é obrigatório");
            
            if (string.IsNullOrWhiteSpace(contexto.RclTpcod))
                erros.Add("Tipo de serviço do registro clínico é obrigatório");
            
            // Zero is the numeric default, so it is treated as an absent patient code.
            if (contexto.RclPac == 0)
                erros.Add("Codigo do paciente é obrigatório");
            
            // DateTime.MinValue is the value of an unassigned DateTime, so it marks a missing
            // record date.
            if (contexto.RclDthr == DateTime.MinValue)
                erros.Add("Data do registro clínico é obrigatório");

            // The success result carries an empty RTF; Processar reads only its Sucesso flag.
            return erros.Any() 
                ? LaudoProcessadoResult.CriarErro(erros)
                : LaudoProcessadoResult.CriarSucesso(string.Empty, "");
        }

        /// <summary>
        /// Pré-processamento comum antes da lógica específica
        /// </summary>
        /// <param name="contexto">Contexto do laudo</param>
        /// <returns>Resultado do pré-processamento</returns>
        protected virtual async Task<LaudoProcessadoResult> PreprocessarContexto(LaudoContexto contexto)
        {
            // Overrides that add steps need to keep this call, because ProcessarLaudoEspecifico
            // and PosProcessarLaudo read contexto.RegistroClinico without a null check.
            var resultadoCarregamento = CarregarDadosRegistroClinicoContexto(contexto);
            if (!resultadoCarregamento.Sucesso)
            {
                return resultadoCarregamento;
            }

            return LaudoProcessadoResult.CriarSucesso(string.Empty, "");
        }

        /// <summary>
        /// Carrega do banco RCL o registro clínico e o serviço do contexto, pelas chaves do registro,
        /// quando o chamador não os forneceu.
        /// </summary>
        /// <param name="contexto">Contexto do laudo</param>
        /// <returns>Erro quando o registro não existe</returns>
        protected LaudoProcessadoResult CarregarDadosRegistroClinicoContexto(LaudoContexto contexto)
        {
            // A new context is created for each call and disposed when the method ends; the
            // entities are loaded with AsNoTracking, so they stay usable afterwards as plain
            // objects.
            using var contextoRcl = _rclContextFactory.CreateDbContext();

            // The ??= operator queries only when the caller supplied no record, so a preloaded
            // record is kept as is. The lookup matches all four key fields: patient, date-time,
            // code and type code.
            contexto.RegistroClinico ??= contextoRcl.Rcls.AsNoTracking()
                .FirstOrDefault(r => r.RclPac == contexto.RclPac
                    && r.RclDthr == contexto.RclDthr
                    && r.RclCod == contexto.RclCod
                    && r.RclTpcod == contexto.RclTpcod);

            // A missing record is the only error this method reports.
            if (contexto.RegistroClinico == null)
                return LaudoProcessadoResult.CriarErro("Registro não encontrado com as chaves fornecidas.");

            // A missing service is not an error. Servico may stay null, and
            // ProcessarPlaceholdersPadrao then uses RclCod as the service name.
            contexto.Servico ??= contextoRcl.Smks.AsNoTracking()
                .FirstOrDefault(s => s.SmkCod == contexto.RclCod && s.SmkTipo == contexto.RclTpcod);

            return LaudoProcessadoResult.CriarSucesso(string.Empty, "");
        }

        /// <summary>
        /// Delegates to RtfUtil so that subclasses can check a stored RTF through the base class.
        /// </summary>
        protected static bool RclLaudoRtfEhValido(string? rtf)
        {
            return RtfUtil.EhRtfValido(rtf);
        }

        /// <summary>
        /// Desfaz o envelope gravado em BD como aspas+JSON em torno de {\rtf1…}.
        /// </summary>
        protected static string DesembalarRtfComAspasEnvolventes(string rtf)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(rtf))
                return rtf;

            var s = rtf.Trim();
            // Only text that starts and ends with a double quote after trimming is treated as
            // wrapped. Anything else is returned untrimmed, exactly as it was passed in.
            if (s.Length < 2 || s[0] != '"' || s[^1] != '"')
                return rtf;

            try
            {
                // Deserializing the text as a JSON string removes the quotes and undoes JSON
                // escapes, so each doubled backslash in the stored text becomes a single one,
                // which restores control words such as \rtf1.
                return JsonConvert.DeserializeObject<string>(s) ?? rtf;
            }
            catch
            {
                // When the content is not valid JSON, only the outer quotes are stripped and any
                // escapes are left as stored.
                return s.Substring(1, s.Length - 2);
            }
        }

        /// <summary>
        /// Pós-processamento do laudo após processamento específico
        /// </summary>
        /// <param name="rtfProcessado">RTF processado pela lógica específica</param>
        /// <param name="contexto">Contexto original</param>
        /// <returns>Resultado final do laudo</returns>
        protected virtual LaudoProcessadoResult PosProcessarLaudo(string rtfProcessado, LaudoContexto contexto)
        {
            // A null or empty RTF skips placeholder work and is returned as a success.
            if (string.IsNullOrEmpty(rtfProcessado))
                return LaudoProcessadoResult.CriarSucesso(rtfProcessado, "");

            // Standard placeholders are replaced first, and the result is then passed to
            // RtfUtil.RetirarChaves. RegistroClinico is expected to be non-null here because
            // preprocessing loaded it.
            var rtfFinal = RtfUtil.RetirarChaves(ProcessarPlaceholdersPadrao(rtfProcessado, contexto.RegistroClinico, contexto.Servico));

            return LaudoProcessadoResult.CriarSucesso(rtfFinal, "");
        }

        /// <summary>
        /// Substitui campos padrão comuns a todos os tipos de laudo
        /// </summary>
        /// <param name="rtf">RTF base (do banco ou laudo padrão)</param>
        /// <param name="contexto">Contexto do laudo</param>
        /// <returns>RTF com campos padrão substituídos</returns>
        protected virtual async Task<string> SubstituirCamposPadrao(string rtf, LaudoContexto contexto)
        {
            var rtfModificado = rtf;

            // Carrega dados do paciente
            rtfModificado = await _rtfService.CarregaDadosPacienteNoRtf(rtf, contexto.RclPac);
            
            // Carrega dados genéricos
            rtfModificado = await _rtfService.CarregaDadosGenericosNoRtf(rtfModificado, contexto.UsuarioCod, null);

            // Patient data are applied first and generic data second. Unlike the derived
            // strategies, the generic step here receives contexto.UsuarioCod and a null record.
            return rtfModificado;
        }

        /// <summary>
        /// Busca o template CAB mais recente por tipo e banda no Descritor.
        /// </summary>
        protected static async Task<Cab?> BuscarTemplateCabAsync(
            SmartDbDescritorContext descritorContext,
            string cabTipo,
            string cabBanda)
        {
            // Ordering by CabDthrUltAlter descending makes FirstOrDefaultAsync return the most
            // recently altered template for the given type and band, or null when there is none.
            // The caller owns the context passed in and disposes it.
            return await descritorContext.Cabs
                .Where(c => c.CabTipo == cabTipo && c.CabBanda == cabBanda)
                .OrderByDescending(c => c.CabDthrUltAlter)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Processa placeholders padrão (comuns a todos os tipos de laudo)
        /// </summary>
        /// <param name="template">Template a ser processado</param>
        /// <param name="rcl">Registro clínico</param>
        /// <param name="smk">Serviço</param>
        /// <returns>Template com placeholders padrão processados</returns>
        protected static string ProcessarPlaceholdersPadrao(string template, Rcl rcl, Smk? smk)
        {
            // Empty templates are returned unchanged. rcl has to be non-null because its fields
            // are read unconditionally below.
            if (string.IsNullOrEmpty(template)) return template;
            
            var resultado = template;
            
            // Placeholders de identificação
            var nomeServico = smk?.SmkNome ?? rcl.RclCod;
            var resultadoTexto = rcl.RclTxt ?? "";
            
            // Without a service row, @EXAME and @ATRIBUTO both show the record code in place of a
            // service name.
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@EXAME", nomeServico);
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@ATRIBUTO", nomeServico);
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@RESULT", resultadoTexto);
            // These placeholders have no source at this level, so they are replaced with empty
            // text.
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@UNID", "");
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@METODO", "");
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@VLREF", "");
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@VLREFTXT", "");
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@EQUIPAMENTO", "");
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@OBS", "");
            
            // Tipo da amostra
            var tipoAmostra = "";
            // The sample is left blank when the record has no sample code.
            if (!string.IsNullOrEmpty(rcl.RclAmoCod))
            {
                // Code 999 together with a non-empty observation prints the observation text. Code
                // 999 without an observation, or any other code, prints the code itself; for
                // example, code 999 with observation X prints X, and code 010 prints 010.
                if (rcl.RclAmoCod == "999" && !string.IsNullOrEmpty(rcl.RclObsAmostra))
                {
                    tipoAmostra = rcl.RclObsAmostra;
                }
                else
                {
                    tipoAmostra = rcl.RclAmoCod;
                }
            }
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@AMOSTRA", tipoAmostra);
            // @OBSAMOSTRA always receives the raw observation, whatever was chosen above, or empty
            // text when it is null.
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@OBSAMOSTRA", rcl.RclObsAmostra ?? "");
            
            // Data e hora da coleta
            if (rcl.RclDtColeta.HasValue)
            {
                // A collection at 14:05 fills @DTHRCOLETA with the day, month and year followed by
                // 14:05 in 24-hour form, and fills @DTCOLETA with the date only. A null date
                // clears both placeholders.
                resultado = RtfUtil.SubstituirPlaceholder(resultado, "@DTHRCOLETA", rcl.RclDtColeta.Value.ToString("dd/MM/yyyy HH:mm"));
                resultado = RtfUtil.SubstituirPlaceholder(resultado, "@DTCOLETA", rcl.RclDtColeta.Value.ToString("dd/MM/yyyy"));
            }
            else
            {
                resultado = RtfUtil.SubstituirPlaceholder(resultado, "@DTHRCOLETA", "");
                resultado = RtfUtil.SubstituirPlaceholder(resultado, "@DTCOLETA", "");
            }
            
            // Data e hora da liberação
            if (rcl.RclDthrLib.HasValue)
            {
                // The release date follows the same pattern: both placeholders are filled from
                // RclDthrLib, or both are cleared when it is null.
                resultado = RtfUtil.SubstituirPlaceholder(resultado, "@DTHRLIBERA", rcl.RclDthrLib.Value.ToString("dd/MM/yyyy HH:mm"));
                resultado = RtfUtil.SubstituirPlaceholder(resultado, "@DTLIBERA", rcl.RclDthrLib.Value.ToString("dd/MM/yyyy"));
            }
            else
            {
                resultado = RtfUtil.SubstituirPlaceholder(resultado, "@DTHRLIBERA", "");
                resultado = RtfUtil.SubstituirPlaceholder(resultado, "@DTLIBERA", "");
            }
            
            // Usuário que liberou o laudo
            resultado = RtfUtil.SubstituirPlaceholder(resultado, "@USRLIBERA", rcl.RclUsrLogin ?? "");
            
            return resultado;
        }
        #endregion

        /// <summary>
        /// Busca o laudo default do banco pelo código do serviço
        /// </summary>
        /// <param name="SmkCod">Código do serviço</param>
        /// <returns>Conteúdo do laudo default</returns>
        public string ObterLaudoDefault(string SmkCod)
        {
            // Any database error is rethrown as InvalidDataException, with the original message
            // copied into the new text.
            try
            {
                using var contextoRcl = _rclContextFactory.CreateDbContext();
                // Takes the first default report row whose LdfSmk equals the given service code.
                var laudoDefault = contextoRcl.Ldfs
                    .Where(l => l.LdfSmk == SmkCod)
                    .FirstOrDefault();

                if (laudoDefault != null)
                {
                    return laudoDefault.LdfTxt;
                }
                else
                {
                    // When no default row exists, the method returns an empty string rather than
                    // null.
                    return "";
                }
            }
            catch (Exception ex)
            {
                throw new InvalidDataException($"Erro ao carregar laudo padrão: {ex.Message}");
            }
        }

        public Dictionary<string, string> BuscarRcds(Rcl rcl, bool renderizarFiguras = false)
        {
            try
            {
                using var contextoRcl = _rclContextFactory.CreateDbContext();

                // Detail rows are matched on the same four record keys that
                // CarregarDadosRegistroClinicoContexto uses to load the record.
                var rcds = contextoRcl.Rcds.AsNoTracking().Where(x => x.RcdRclPac == rcl.RclPac
                    && x.RcdRclDthr == rcl.RclDthr
                    && x.RcdRclCod == rcl.RclCod
                    && x.RcdRclTpcod == rcl.RclTpcod).ToList();

                var Rcds = new Dictionary<string, string>();
                // One cache per call shares this context, so each attribute, image and figure is
                // fetched at most once per call. The cache cannot be used after the using block
                // disposes the context.
                var atributos = new CacheAtributos(contextoRcl);

                foreach (var rcd in rcds)
                {
                    var atributo = atributos.Obter(rcd.RcdDscCod, rcd.RcdAtrNum);
                    // A missing attribute or type gives an empty suffix, so the tag then ends at
                    // the two-digit attribute number.
                    var tipo = atributo?.AtrTipo?.Trim().ToUpper() ?? "";
                    // Example: descriptor 20505 with attribute 1 of type "v " gives @20505#01V.
                    // The D2 format pads to two digits but leaves 123 as 123.
                    var placeholder = "@" + rcd.RcdDscCod.ToString() + "#" + rcd.RcdAtrNum.ToString("D2") + tipo;
                    var valor = rcd.RcdValor;

                    if (tipo == "V")
                    {
                        // Valores numéricos vêm em milésimos: converte para a unidade real e arredonda
                        valor = NormalizarValorEixo(valor);
                    }
                    else if (renderizarFiguras && tipo == "U" && atributo != null)
                    {
                        // A figure that cannot be built becomes empty text rather than the raw
                        // layer value.
                        valor = atributos.ObterFiguraRtf(atributo, rcd.RcdValor) ?? "";
                    }

                    // Add throws on a repeated tag, and the catch below turns that into an
                    // InvalidDataException.
                    Rcds.Add(placeholder, valor);
                }

                if (!string.IsNullOrEmpty(rcl.RclTxt))
                {
                    foreach (var (chave, valor) in ParseRclTxtParaSubstituicao(rcl, atributos, renderizarFiguras))
                    {
                        // Tags from RclTxt only fill gaps: a tag already produced from the detail
                        // rows keeps its row value.
                        if (!Rcds.ContainsKey(chave))
                            Rcds[chave] = valor;
                    }
                }

                return Rcds;
            }
            catch (Exception ex)
            {
                // Errors from queries, conversions or duplicate tags all surface as
                // InvalidDataException carrying the original message text.
                throw new InvalidDataException($"Erro ao buscar registros de rcds do registro clínico: {ex.Message}");
            }
        }

        /// <summary>
        /// Converts the value through ValorEmMilesimos, then rounds half away from zero to a whole
        /// number written in invariant culture. If the converted text does not parse as a number,
        /// the raw input is returned, or empty text for null. For example, converted text 2.5
        /// becomes 3, and -2.5 becomes -3.
        /// </summary>
        private static string NormalizarValorEixo(string? valor)
        {
            var numero = ValorEmMilesimos.ParaUnidadeReal(valor)?.Trim() ?? "";
            if (!double.TryParse(
                    numero,
                    NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out var dbl))
            {
                return valor ?? "";
            }

            return ((int)Math.Round(dbl, MidpointRounding.AwayFromZero))
                .ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits RclTxt on '@' and ignores parts[0], the text before the first '@'. The remaining
        /// segments are consumed in pairs as key and value, and a key that does not start with '#'
        /// causes its whole pair to be skipped.
        /// </summary>
        private static Dictionary<string, string> ParseRclTxtParaSubstituicao(
            Rcl rcl,
            CacheAtributos atributos,
            bool renderizarFiguras)
        {
            var dictionary = new Dictionary<string, string>();
            var valor = rcl.RclTxt ?? "";
            var parts = valor.Split('@');
            int i = 1;

            // Each pass needs both segments of a pair, so a trailing key with no value segment is
            // dropped.
            while (i + 1 < parts.Length)
            {
                var chave = parts[i];
                var valorParte = parts[i + 1];
                i += 2;

                if (!chave.StartsWith("#"))
                    continue;

                var dscCod = chave.Substring(1);
                int sep = valorParte.IndexOf('&');
                int atrNum;
                string vlr;

                // Suporta dois formatos do RclTxt:
                // 1. Oficial: #dscCod&atrNum(tipo)&valor
                // 2. Alternativo (V-type): #dscCod[atrNum]%resultado (ex: #20505%3643)
                if (sep >= 0)
                {
                    // With an '&' separator, the segments "#20505" and "01&positivo" give
                    // descriptor 20505, attribute 1 and value "positivo". A non-numeric attribute
                    // part skips the tag.
                    if (!int.TryParse(valorParte.Substring(0, sep), out atrNum))
                        continue;
                    vlr = valorParte.Substring(sep + 1);
                }
                else
                {
                    // Without '&', the leading digits form the attribute number and the next
                    // character marks the format. There must be at least one digit and a character
                    // after the digits, or the tag is skipped.
                    int j = 0;
                    while (j < valorParte.Length && char.IsDigit(valorParte[j]))
                        j++;

                    if (j == 0 || j >= valorParte.Length || !int.TryParse(valorParte.Substring(0, j), out atrNum))
                        continue;

                    var tipoResultante = valorParte[j];
                    vlr = valorParte.Substring(j + 1);

                    // No formato alternativo, valores numéricos seguidos de '%' vêm em milésimos.
                    // Exemplo: #20505%3643 => resultado 3,643
                    if (tipoResultante == '%' &&
                        double.TryParse(
                            vlr.Replace(",", ".").Trim(),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var val1000))
                    {
                        // Trace: the segments "#20505" and "01%3643" give attribute 1 and 3643 /
                        // 1000 = 3.643, which is written as "3,643" with a comma decimal mark. A
                        // value that does not parse is kept as text.
                        vlr = (val1000 / 1000d).ToString("G", CultureInfo.InvariantCulture).Replace(".", ",");
                    }
                }

                // Cache keys are (int, short), so a tag is skipped when its descriptor is not an
                // integer or its attribute number falls outside the short range.
                if (!int.TryParse(dscCod, out var dscCodInt) || atrNum < short.MinValue || atrNum > short.MaxValue)
                    continue;

                var atributo = atributos.Obter(dscCodInt, (short)atrNum);
                var tipo = atributo?.AtrTipo?.Trim().ToUpper() ?? "";
                // Builds the same tag shape as BuscarRcds, so entries from both sources merge into
                // one map.
                var tagValor = $"@{dscCod}#{atrNum:D2}{tipo}";

                if (renderizarFiguras && tipo == "U" && atributo != null)
                {
                    vlr = atributos.ObterFiguraRtf(atributo, vlr) ?? "";
                }

                // Within RclTxt the first occurrence of a tag wins, and later repeats are ignored.
                if (!dictionary.ContainsKey(tagValor))
                    dictionary[tagValor] = vlr;
            }

            return dictionary;
        }

        /// <summary>
        /// Caches de Atr/Lga/Img para uma montagem, evitando ir ao banco repetidamente por rcd.
        /// </summary>
        private sealed class CacheAtributos
        {
            /// <summary>
            /// Holds the context of the BuscarRcds call that created it, so the cache lives only
            /// for that call.
            /// </summary>
            private readonly SmartDbRclContext _contexto;
            /// <summary>
            /// Null lookups are stored as well, so an attribute that does not exist is queried only
            /// once.
            /// </summary>
            private readonly Dictionary<(int dscCod, short atrNum), Atr?> _atributos = new();
            /// <summary>
            /// Keyed by attribute only, so the first figure built for an attribute is reused for
            /// later rows of the same attribute.
            /// </summary>
            private readonly Dictionary<(int dscCod, short atrNum), string?> _figuras = new();
            /// <summary>
            /// Image bytes by image code, shared by base images and marker pictures.
            /// </summary>
            private readonly Dictionary<decimal, byte[]> _imagens = new();

            public CacheAtributos(SmartDbRclContext contexto) => _contexto = contexto;

            public Atr? Obter(int dscCod, short atrNum)
            {
                if (_atributos.TryGetValue((dscCod, atrNum), out var cached))
                    return cached;

                var atributo = _contexto.Atrs.AsNoTracking()
                    .FirstOrDefault(a => a.AtrDsc == dscCod && a.AtrNum == atrNum);
                _atributos[(dscCod, atrNum)] = atributo;
                return atributo;
            }

            /// <summary>Figura RTF do atributo (imagem base com as marcações), ou null.</summary>
            public string? ObterFiguraRtf(Atr atr, string? camada)
            {
                var chave = (atr.AtrDsc, atr.AtrNum);
                if (_figuras.TryGetValue(chave, out var cached))
                    return cached;

                // A build that fails is stored as null too, so it is not retried within the call.
                var valor = MontarFiguraRtf(atr, camada);
                _figuras[chave] = valor;
                return valor;
            }

            private string? MontarFiguraRtf(Atr atr, string? camada)
            {
                // AtrFormtab holds the code of the base image; a missing or non-numeric value
                // means the attribute has no figure.
                if (!decimal.TryParse(atr.AtrFormtab?.Trim(), out var imgCod))
                    return null;

                try
                {
                    var baseImagem = ObterImagem(imgCod);
                    if (baseImagem == null || baseImagem.Length == 0)
                        return null;

                    // The attribute's legend rows are grouped by LgaNum, keeping the first row of
                    // each number, so ToDictionary cannot fail on repeated numbers.
                    var lgas = _contexto.Lgas.AsNoTracking()
                        .Where(l => l.LgaAtrDsc == atr.AtrDsc && l.LgaAtrNum == atr.AtrNum)
                        .ToList()
                        .GroupBy(l => l.LgaNum)
                        .ToDictionary(g => g.Key, g => g.First());

                    var picts = new Dictionary<decimal, byte[]>();
                    foreach (var lga in lgas.Values)
                    {
                        // Only rows of type BM (trimmed, case-insensitive) with an image code
                        // contribute pictures, and each image code is loaded once.
                        if (!string.Equals(lga.LgaTipo?.Trim(), "BM", StringComparison.OrdinalIgnoreCase))
                            continue;
                        if (lga.LgaImgCod == null || picts.ContainsKey(lga.LgaImgCod.Value))
                            continue;

                        var pic = ObterImagem(lga.LgaImgCod.Value);
                        if (pic != null && pic.Length > 0)
                            picts[lga.LgaImgCod.Value] = pic;
                    }

                    // The base image, the record's layer value and the legend rows with their
                    // pictures are composed into PNG bytes, which are then wrapped as RTF picture
                    // markup.
                    var pngComposto = FiguraLaudoRenderer.Renderizar(baseImagem, camada, lgas, picts);
                    return Imagens.MontarPictRtf(pngComposto, ".png", true);
                }
                catch
                {
                    // Any failure while loading or rendering yields null, so one bad figure does
                    // not abort building the whole map.
                    return null;
                }
            }

            private byte[]? ObterImagem(decimal imgCod)
            {
                if (_imagens.TryGetValue(imgCod, out var cached))
                    return cached;

                // Raises the command timeout to 120 seconds when it is unset or lower; a higher
                // timeout is kept. The setting stays on the shared context for the later queries
                // of the call.
                if (_contexto.Database.GetCommandTimeout() is null or < 120)
                    _contexto.Database.SetCommandTimeout(120);

                var imagem = _contexto.Imgs.AsNoTracking()
                    .Where(i => i.ImgCod == imgCod)
                    .Select(i => i.ImgImagem)
                    .FirstOrDefault();
                // Images that do not exist are cached as null too.
                _imagens[imgCod] = imagem;
                return imagem;
            }
        }
    }
}
