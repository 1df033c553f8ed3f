/*
 * Builds the RTF text of a type "01" report from a clinical record (Rcl) and returns it wrapped in
 * a LaudoProcessadoResult. ProcessarLaudoEspecifico first checks whether the record's code matches
 * the SMK_ATEST setting and, if so, hands back the stored RTF as is. Otherwise it looks up the
 * record's Dic and Dsc entries and picks one of three paths: the MontaLaudoGenHelper path for type
 * "M" descriptors, the template-and-fields path through ProcessarCamposLaudoSimples, or
 * ProcessarLaudoSemDescritor when either entry is missing. Whatever text results is then passed
 * through the patient, generic and, when a login is present, prestador loaders of the shared RTF
 * service, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;
using Smart.Util;

namespace Smart.LaudoGen.Core.Strategies
{
    /// <summary>
    /// Estratégia para laudos simples (gerados a partir de descritores)
    /// </summary>
    public class LaudoSimplesStrategy : LaudoGenerationStrategyBase
    {
        /// <summary>
        /// Kept here as well as passed to the base so that it can be handed on to
        /// MontaLaudoGenHelper.
        /// </summary>
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContextFactory;
        /// <summary>
        /// Descriptor database factory; a fresh context is created per use and disposed by the
        /// caller.
        /// </summary>
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;
        /// <summary>
        /// Settings reader, used only to read CONSULT/SMK_ATEST.
        /// </summary>
        private readonly Application.Interfaces.IIni _ini;

        /// <summary>
        /// Each dependency is null-checked; a null rtfService or prestador factory is left to the
        /// base constructor.
        /// </summary>
        public LaudoSimplesStrategy(
            ILaudoRtfPlaceholderService rtfService,
            IDbContextFactory<SmartDbRclContext> smartDbRclContextFactory,
            IDbContextFactory<SmartDbPrestadorContext> prestadorContextFactory,
            IDbContextFactory<SmartDbDescritorContext> descritorContextFactory,
            Application.Interfaces.IIni ini)
            : base(rtfService, smartDbRclContextFactory, prestadorContextFactory)
        {
            _smartDbRclContextFactory = smartDbRclContextFactory ?? throw new ArgumentNullException(nameof(smartDbRclContextFactory));
            _descritorContextFactory = descritorContextFactory ?? throw new ArgumentNullException(nameof(descritorContextFactory));
            _ini = ini ?? throw new ArgumentNullException(nameof(ini));
        }

        /// <inheritdoc/>
        public override string TipoLaudo => "01"; // Laudo simples/padrão

        /// <inheritdoc/>
        protected override async Task<LaudoProcessadoResult> ProcessarLaudoEspecifico(LaudoContexto contexto)
        {
            // Any exception, including database and parse failures, is turned into an error result
            // by the catch below rather than escaping to the caller.
            try
            {
                // Verificar se é laudo de atestado e se i.RclLaudoRtf não é nulo/vazio
                string oSmkAtest = await _ini.GetIni("CONSULT", "SMK_ATEST", "");
                
                // Both sides are trimmed and compared case-insensitively, so a stored code " ab1 "
                // matches a setting "AB1". An empty setting disables the shortcut entirely, and an
                // atestado whose RTF is not valid after unwrapping falls through to normal
                // generation.
                if (!string.IsNullOrWhiteSpace(oSmkAtest) && 
                    string.Equals(contexto.RegistroClinico.RclCod?.Trim(), oSmkAtest.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    // Desembalar o RTF: remover aspas envolventes.
                    string rtfAtestado = DesembalarRtfComAspasEnvolventes(contexto.RegistroClinico.RclLaudoRtf);
                    // Verifica se o RTF existe mesmo após desembalar.
                    if (RclLaudoRtfEhValido(rtfAtestado))
                    {
                        // Retorna o RTF diretamente sem montar novo laudo
                        return LaudoProcessadoResult.CriarSucesso(rtfAtestado);
                    }
                }

                // The contexts are disposed when the method returns, so any helper given them must
                // finish within this call.
                using var smartDbRclContext = _smartDbRclContextFactory.CreateDbContext();
                using var descritorContext = _descritorContextFactory.CreateDbContext();
                
                // Buscar descritor
                var rcl = contexto.RegistroClinico;
                string textoExame = "";
                
                // Takes the first Dic matching both the record code and its type code; with no
                // ordering, duplicates give an arbitrary pick.
                var dic = await descritorContext.Dics.Where(d => d.DicSmk == rcl.RclCod && d.DicTpsmk == rcl.RclTpcod).FirstOrDefaultAsync();
                if (dic == null)
                {
                    // Descritor não encontrado - usar fallback
                    textoExame = await this.ProcessarLaudoSemDescritor(descritorContext, contexto, rcl);
                }
                else
                {
                    // The Dsc is looked up by the Dic's DicDsc; a Dic whose Dsc is missing is
                    // treated the same as no Dic.
                    var dsc = await descritorContext.Dscs.Where(d => d.DscCod == dic.DicDsc).FirstOrDefaultAsync();
                    if (dsc == null)
                    {
                        // Descritor não encontrado - usar fallback
                        textoExame = await this.ProcessarLaudoSemDescritor(descritorContext, contexto, rcl);
                    }
                    else if (dsc.DscTipo == "M")
                    {
                        // Descritor tipo M - usar MontaLaudoGenHelper
                        var montaHelper = new Helpers.MontaLaudoGenHelper(this._rtfService, this._smartDbRclContextFactory, this._descritorContextFactory);
                        // The helper receives "01" as the report type and empty strings in place
                        // of null text, sample code and sample notes.
                        textoExame = await montaHelper.MontarLaudoGen(
                            rcl.RclCod,
                            contexto.RegistroClinico.RclTxt ?? "",
                            rcl.RclPac,
                            rcl.RclDthr,
                            "01",
                            rcl.RclTpcod,
                            rcl.RclAmoCod ?? "",
                            rcl.RclObsAmostra ?? "",
                            rcl.RclDtColeta
                        );
                    }
                    else
                    {
                        // Descritor tipo diferente de M - buscar template
                        string _oSmkTpsmk = "LAB";
                        // Picks the "LAB" template of band "D" with the latest CabDthrUltAlter, so
                        // the most recently edited template wins.
                        var rtf = await descritorContext.Cabs
                            .Where(c => c.CabTipo == _oSmkTpsmk && c.CabBanda == "D")
                            .OrderByDescending(c => c.CabDthrUltAlter)
                            .FirstOrDefaultAsync();
                        
                        string rtfTemplate = rtf?.CabTexto ?? "";
                        
                        // Only an absent or empty template falls back to the descriptor text
                        // fetched by descriptor code and its last-change time.
                        if (string.IsNullOrEmpty(rtfTemplate))
                        {
                            // Tentar buscar do banco LAB
                            rtfTemplate = await _rtfService.BuscarDescritorTexto(dic.DicDsc, dsc.DscDthrUltAlter);
                        }
                        
                        // Processar campos do laudo simples
                        textoExame = await ProcessarCamposLaudoSimples(rtfTemplate, contexto, dic.DicDsc);
                    }
                }
                
                // An empty result from any path becomes an error naming the record's code, so
                // callers never get an empty success here.
                if (string.IsNullOrEmpty(textoExame))
                {
                    return LaudoProcessadoResult.CriarErro($"Não foi possível gerar o laudo para o serviço {rcl.RclCod}");
                }
                
                // Carregar dados do paciente e genéricos
                // Prestador: vem do exame (criador), não do usuário logado atual.
                textoExame = await _rtfService.CarregaDadosPacienteNoRtf(textoExame, rcl.RclPac);
                // The generic loader receives both the record's login and the record itself; the
                // prestador step follows and is skipped for an empty login.
                textoExame = await _rtfService.CarregaDadosGenericosNoRtf(textoExame, rcl.RclUsrLogin, rcl);
                if (!string.IsNullOrEmpty(contexto.RegistroClinico.RclUsrLogin))
                {
                    // Prestador data is taken from the record's login, not from the current user.
                    textoExame = await _rtfService.CarregaDadosPrestadorNoRtf(textoExame, contexto.RegistroClinico.RclUsrLogin, 0, false, "", "", 0);
                }
                
                return LaudoProcessadoResult.CriarSucesso(textoExame);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept in the error result.
                return LaudoProcessadoResult.CriarErro($"Erro ao processar laudo simples: {ex.Message}");
            }
        }

        /// <summary>
        /// Fallback order: the "LAB"/"D" template with its placeholders filled, then the record's
        /// stored RTF, then its plain text, else an empty string, which the caller turns into an
        /// error. Only the template branch is changed; the stored RTF and text are returned as they
        /// are.
        /// </summary>
        private async Task<string> ProcessarLaudoSemDescritor(SmartDbDescritorContext descritorContext, LaudoContexto contexto, Rcl rcl)
        {
            string textoExame = "";
            
            var template = await BuscarTemplateCabAsync(descritorContext, "LAB", "D");
            
            // A template that exists but has empty text counts as missing and moves on to the
            // stored RTF.
            if (template != null && !string.IsNullOrEmpty(template.CabTexto))
            {
                textoExame = ProcessarPlaceholdersPadrao(template.CabTexto, rcl, contexto.Servico);
                textoExame = RtfUtil.RetirarChaves(textoExame);
            }
            else if (!string.IsNullOrEmpty(rcl.RclLaudoRtf))
            {
                textoExame = rcl.RclLaudoRtf;
            }
            else if (!string.IsNullOrEmpty(rcl.RclTxt))
            {
                textoExame = rcl.RclTxt;
            }
            
            return textoExame;
        }

        /// <summary>
        /// Fills the template's fields for one descriptor and returns the template after
        /// ProcessarCamposRTF; an empty or null template comes back unchanged.
        /// </summary>
        private async Task<string> ProcessarCamposLaudoSimples(string rtf, LaudoContexto contexto, int dscCod)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf;

            // Processar campos do descritor
            List<string> campos = RtfUtil.ExtrairCampos(rtf);
            var valores = new Dictionary<string, string>();
            // The record's stored values, keyed in the form "@dsc#NNx", are loaded once and looked
            // up for each field.
            var rcds = BuscarRcds(contexto.RegistroClinico, false);

            foreach (string campo in campos)
            {
                // The pattern is not anchored and finds the first "@digits#2-3 digits+uppercase
                // letter" inside the field text; fields that do not match, or that belong to
                // another descriptor, get no entry in valores.
                System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(campo, @"@(\d+)#(\d{2,3})([A-Z])");
                if (match.Success)
                {
                    int campoDscCod = int.Parse(match.Groups[1].Value);
                    if (campoDscCod == dscCod)
                    {
                        int atrNum = int.Parse(match.Groups[2].Value);
                        string atrValor = match.Groups[3].Value;
                        // The key is rebuilt with a two-digit minimum, so a field "@12#005A" gives
                        // atrNum 5 and key "@12#05A", while the value is stored under the original
                        // field text.
                        string campoKey = $"@{campoDscCod}#{atrNum:D2}{atrValor}";

                        if (rcds.ContainsKey(campoKey))
                        {
                            string valor = rcds[campoKey];
                            
                            // Buscar formato do atributo
                            using var descritorContext = _descritorContextFactory.CreateDbContext();
                            // A new descriptor context and query are made for each matched field,
                            // so a template with many fields makes as many round trips.
                            var atributo = await descritorContext.Atrs
                                .Where(a => a.AtrDsc == campoDscCod && a.AtrNum == atrNum)
                                .FirstOrDefaultAsync();
                            
                            string formato = atributo?.AtrForm ?? "";
                            // A missing attribute or format gives an empty format string to
                            // TratarFormatoValor; the result, if empty or blank, is replaced by
                            // "X_X_X".
                            string valorTratado = _rtfService.TratarFormatoValor(valor, formato);
                            // Valor vazio ou só espaços → X_X_X
                            valores[campo] = RtfUtil.EhValorAtributoVazio(valorTratado) ? "X_X_X" : valorTratado;
                        }
                        else
                        {
                            // Fields of this descriptor with no stored value are also set to
                            // "X_X_X".
                            valores[campo] = "X_X_X";
                        }
                    }
                }
            }

            return _rtfService.ProcessarCamposRTF(rtf, valores);
        }
    }
}
