/*
 * Turns a voice transcription record (RDA) into the content of its linked clinical record (RCL).
 * MontarLaudoDaaiAsync loads the RDA, copies its record key into the DTO, and rejects a record
 * whose status is "L". It then branches on the exam's SmkLd code: "15" writes the matched values
 * from the transcription JSON into RCD rows; "03" tries the same mapping and stops if any
 * attribute matched; any other case builds an RTF text from the report JSON and stores it on the
 * RCL. Each path that writes starts the audit query, updates through the repository, commits the
 * unit of work and then runs the audit, marking the RDA processed with "S".
 */
using Newtonsoft.Json;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Application.UTIL;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Smart.Application.Services.Clinico.RegistroClinico
{
    /// <summary>
    /// Montagem de laudo e aplicação de valores DAAI na RCD a partir de transcrição/RDA (registro por voz).
    /// </summary>
    public sealed class RegistroClinicoLaudoDaaiComandoService
    {
        private readonly IRegistroClinicoRepository _registroClinicoRepository;
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Audit is opened with IniciaQuery before the repository updates and finished with
        /// RealizaAuditoria only after CommitAsync.
        /// </summary>
        private readonly Auditoria _auditoria;

        public RegistroClinicoLaudoDaaiComandoService(
            IRegistroClinicoRepository registroClinicoRepository,
            IUnitOfWork unitOfWork,
            Auditoria auditoria)
        {
            _registroClinicoRepository = registroClinicoRepository;
            _unitOfWork = unitOfWork;
            _auditoria = auditoria;
        }

        /// <summary>
        /// Transcrição/RDA completo: RCD + laudo RTF. Com DAAI: valores gravados na RCD; caso contrário: laudo RTF montado a partir do relatório da RDA.
        /// </summary>
        public async Task<DTORegistroClinico> MontarLaudoDaaiAsync(DTORegistroClinico dtoRcl)
        {
            // A transcription id in the DTO takes precedence; otherwise the RDA is found by the
            // DTO's four-part record key (patient, type, code, date-time).
            Rda? rda;
            if (!string.IsNullOrEmpty(dtoRcl.RdaTranscrId))
                rda = await _registroClinicoRepository.BuscarRdaPorTranscrIdAsync(dtoRcl.RdaTranscrId);
            else
                rda = await _registroClinicoRepository.BuscarRdaPorChaveAsync(dtoRcl.RclPac, dtoRcl.RclTpcod, dtoRcl.RclCod, dtoRcl.RclDthr);

            if (rda == null)
                throw new SmartErrorException("Transcrição de áudio do registro clínico inválida ou não encontrado.");

            // An RDA without a report is treated as still being processed, so the caller gets a
            // retryable error instead of an empty report.
            if (string.IsNullOrEmpty(rda.RdaReport))
                throw new SmartErrorException("Transcrição de áudio em processamento, tente novamente em alguns instantes.");

            // Povoa a chave do RCL a partir do RDA.
            dtoRcl.RclPac = rda.RdaRclPac.Value;
            dtoRcl.RclTpcod = rda.RdaRclTpcod;
            dtoRcl.RclCod = rda.RdaRclCod;
            dtoRcl.RclDthr = rda.RdaRclDthr.Value;

            // Abort cedo se a RCL já está liberada.
            var rclExist = await _registroClinicoRepository.BuscarRclAsync(
                rda.RdaRclPac.Value, rda.RdaRclTpcod, rda.RdaRclCod, rda.RdaRclDthr.Value);
            // Trim tolerates a padded status column; a missing RCL passes here and is only
            // rejected later, on the RTF path.
            if (rclExist?.RclStat?.Trim() == "L")
                throw new SmartWarningException("Laudo já liberado não permite atualização pelo Registro por Voz.");

            // Decide o template pelo tipo do exame (SmkLd): 15 = laudo estruturado DAAI; 03 = laudo padrão.
            var smk = await _registroClinicoRepository.BuscarSmkPorCodigoAsync(dtoRcl.RclCod, dtoRcl.RclTpcod);
            // An unknown exam or an empty SmkLd gives "", which skips both DAAI branches and goes
            // straight to the RTF text.
            string ldExame = smk?.SmkLd?.Trim() ?? "";

            // Exame estruturado (DAAI): valores atribuídos via RCD.
            if (ldExame == "15")
            {
                await AplicarValoresDaaiEmFormularioAsync(dtoRcl, rda);
                return dtoRcl;
            }

            // Layout padrão: tenta primeiro mapear os valores via JSON do DAAI. Só cai pro laudo em texto livre se
            // não há atributos DAAI pra esse exame, não há pares no JSON ou nenhum match com os atributos.
            if (ldExame == "03")
            {
                // True only when at least one attribute matched and the changes were committed;
                // false leaves the RDA untouched, so the RTF text is built instead.
                bool aplicouDaaiFallback = await TentarAplicarValoresDaaiViaDescritoresAsync(rda);
                if (aplicouDaaiFallback)
                    return dtoRcl;
            }

            // Sem DAAI (nem no caminho estruturado, nem no fallback Voz de layout padrão).
            // RdaReport existe nesse ponto (validado no início).
            var jsonReport = JsonConvert.DeserializeObject<DTORdaReport>(rda.RdaReport!);

            // Missing nodes propagate as null; every section below then adds nothing, and the text
            // keeps only the transcription header.
            var content = jsonReport?.Data?.Report?.Content;
            var summarySource = content?.Summary_Json_Pt;

            // In these interpolated verbatim strings, doubled braces emit literal RTF braces:
            // $@"{{\b X: \b0}}" yields {\b X: \b0}, a bold label, and \line is an RTF line break.
            var rclTxt = @"{\rtf1 ";
            rclTxt += $@"{{\b Transcrição da consulta: \b0}} {jsonReport?.Data?.Transcription} \line \line ";

            // Each assessment description may carry several ICD entries, all printed one per line
            // under a single heading.
            var icds = content?.Icd_Json?.Assessment?.Content?.Description?.Content;
            if (icds != null && icds.Count > 0)
            {
                rclTxt += @"{\b Avaliação: \b0} \line ";
                foreach (var icd in icds)
                    if (icd?.Icd != null)
                        foreach (var item in icd.Icd)
                            rclTxt += $@"{item} \line ";
            }

            // Plano
            AppendSecao(ref rclTxt, summarySource?.Plans?.Content, "followUp", "Acompanhamento");
            // The calls' order fixes the order of sections in the text; a key that is absent or
            // has no items adds nothing.
            AppendSecao(ref rclTxt, summarySource?.Plans?.Content, "forwarding", "Encaminhamento");
            AppendSecao(ref rclTxt, summarySource?.Plans?.Content, "examRequest", "Exames Solicitados");
            AppendSecao(ref rclTxt, summarySource?.Plans?.Content, "orientations", "Orientações");
            AppendSecao(ref rclTxt, summarySource?.Plans?.Content, "medicationRequest", "Medicações Prescritas");

            // Objetivo
            AppendSecao(ref rclTxt, summarySource?.Objective?.Content, "exams", "Exames");
            AppendSecao(ref rclTxt, summarySource?.Objective?.Content, "signs", "Sinais vitais e dados antropométricos");

            // Avaliação
            AppendSecao(ref rclTxt, summarySource?.Assessment?.Content, "description", "Avaliação");

            // Subjetivo
            AppendSecao(ref rclTxt, summarySource?.Subjective?.Content, "chiefComplaint", "Queixa Principal");
            AppendSecao(ref rclTxt, summarySource?.Subjective?.Content, "historyOfPresentIllness", "História da doença atual");

            // História Clínica
            AppendSecao(ref rclTxt, summarySource?.HistoryOfPatient?.Content, "habits", "Hábitos");
            // This break is added whether or not the habits section printed anything.
            rclTxt += @" \line ";
            AppendSecao(ref rclTxt, summarySource?.HistoryOfPatient?.Content, "allergies", "Alergias");
            AppendSecao(ref rclTxt, summarySource?.HistoryOfPatient?.Content, "medications", "Medicações");
            AppendSecao(ref rclTxt, summarySource?.HistoryOfPatient?.Content, "medicalConditions", "Condições médicas");

            // Informações do Paciente
            AppendSecao(ref rclTxt, summarySource?.PatientInformation?.Content, "additionalInformation", "Informações adicionais do paciente");

            // Closes the group opened by {\rtf1.
            rclTxt += "}";

            // Checked only after the text is built, so the DAAI paths above do not depend on the
            // RCL existing.
            if (rclExist == null)
                throw new SmartErrorException("Registro clínico não encontrado.");

            // The same RTF text fills both the plain text field and the RTF report field.
            rclExist.RclTxt = rclTxt;
            rclExist.RclLaudoRtf = rclTxt;

            rda.RdaReportProcessado = "S";
            await _auditoria.IniciaQuery();
            await _registroClinicoRepository.AtualizarRclAsync(rclExist);
            await _registroClinicoRepository.AtualizarRdaAsync(rda);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
            return dtoRcl;
        }

        /// <summary>
        /// Structured-exam path: each form attribute whose description prefixes paths in the
        /// flattened report JSON gets the joined matching values written to its RCD row, and the
        /// RCL text is rebuilt in an encoded form.
        /// </summary>
        private async Task AplicarValoresDaaiEmFormularioAsync(DTORegistroClinico dtoRcl, Rda rda)
        {
            // Usa a chave do RCL vinda da RDA em todas as operações.
            int rclPac = rda.RdaRclPac!.Value;
            string rclTpcod = rda.RdaRclTpcod!;
            string rclCod = rda.RdaRclCod!;
            DateTime rclDthr = rda.RdaRclDthr!.Value;

            var atributos = await _registroClinicoRepository.BuscarAtrDaaiFormularioAsync(rclTpcod, rclCod);
            // The report is only flattened when the exam has DAAI attributes; each pair holds a
            // JSON path and its value as a string.
            var pares = atributos.Count > 0 ? DaaiFormularioHelper.AchatarJson(rda.RdaReport) : new List<(string path, string valueStr)>();

            await _auditoria.IniciaQuery();

            // With no pairs nothing is written to RCD or RCL, but the RDA is still marked
            // processed and committed.
            if (pares.Count > 0)
            {
                var rcl = await _registroClinicoRepository.BuscarRclAsync(rclPac, rclTpcod, rclCod, rclDthr);
                var rclTxt = new StringBuilder();

                foreach (var atr in atributos)
                {
                    if (string.IsNullOrWhiteSpace(atr.dscDes))
                        continue;

                    // Matching is an ordinal, case-sensitive prefix test, so "A.B" also matches
                    // "A.BC"; values keep the pair order and blank ones are dropped. Example:
                    // matching values "x", " ", "y" give "x\r\ny".
                    var valor = string.Join("\r\n", pares
                        .Where(p => p.path.StartsWith(atr.dscDes, StringComparison.Ordinal))
                        .Select(p => p.valueStr)
                        .Where(v => !string.IsNullOrWhiteSpace(v)));

                    if (string.IsNullOrEmpty(valor))
                        continue;

                    // The object first serves as the lookup key and, when no row exists, becomes
                    // the new row itself.
                    var chaveRcd = new Rcd
                    {
                        RcdRclPac = rclPac,
                        RcdRclTpcod = rclTpcod,
                        RcdRclCod = rclCod,
                        RcdRclDthr = rclDthr,
                        RcdDscCod = atr.dscCod,
                        RcdAtrNum = atr.atrNum
                    };

                    var rcdExist = await _registroClinicoRepository.BuscarRcdExistenteAsync(chaveRcd);
                    if (rcdExist != null)
                    {
                        rcdExist.RcdValor = valor;
                        await _registroClinicoRepository.AtualizarRcdAsync(rcdExist);
                    }
                    else
                    {
                        chaveRcd.RcdValor = valor;
                        // Only new rows get an empty unit; existing rows keep theirs and just
                        // receive the new value.
                        chaveRcd.RcdUnid = string.Empty;
                        await _registroClinicoRepository.AdicionarRcdAsync(chaveRcd);
                    }

                    // Entries are concatenated without separators: dscCod 10, atrNum 2 and value
                    // "abc" append "@#10@2&abc".
                    rclTxt.Append('@').Append('#').Append(atr.dscCod).Append('@').Append(atr.atrNum).Append('&').Append(valor);
                }

                // RclTxt is replaced only when some attribute matched; otherwise the existing text
                // stays, though the RCL is still updated.
                if (rcl != null && rclTxt.Length > 0)
                    rcl.RclTxt = rclTxt.ToString();

                if (rcl != null)
                    await _registroClinicoRepository.AtualizarRclAsync(rcl);
            }

            rda.RdaReportProcessado = "S";
            await _registroClinicoRepository.AtualizarRdaAsync(rda);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }

        /// <summary>
        /// Tenta aplicar os valores DAAI a partir do JSON da transcrição usando o mapping DSC↔DAAI
        /// (mesma lógica do <see cref="AplicarValoresDaaiEmFormularioAsync"/>). Retorna false quando
        /// não há atributos DAAI cadastrados pra o exame, não há pares no JSON ou nenhum atributo
        /// fez match — assim o caller pode cair no fluxo de laudo em texto livre.
        /// </summary>
        private async Task<bool> TentarAplicarValoresDaaiViaDescritoresAsync(Rda rda)
        {
            // Mirrors the structured path's RCD writes but leaves RclTxt alone, and returns false
            // before opening the audit when there are no attributes or no pairs.
            int rclPac = rda.RdaRclPac!.Value;
            string rclTpcod = rda.RdaRclTpcod!;
            string rclCod = rda.RdaRclCod!;
            DateTime rclDthr = rda.RdaRclDthr!.Value;

            var atributos = await _registroClinicoRepository.BuscarAtrDaaiFormularioAsync(rclTpcod, rclCod);
            if (atributos.Count == 0)
                return false;

            var pares = DaaiFormularioHelper.AchatarJson(rda.RdaReport);
            if (pares.Count == 0)
                return false;

            // From here, if no attribute matches, the method returns false without committing and
            // the RDA is not marked processed.
            await _auditoria.IniciaQuery();

            bool aplicado = false;

            foreach (var atr in atributos)
            {
                if (string.IsNullOrWhiteSpace(atr.dscDes))
                    continue;

                var valor = string.Join("\r\n", pares
                    .Where(p => p.path.StartsWith(atr.dscDes, StringComparison.Ordinal))
                    .Select(p => p.valueStr)
                    .Where(v => !string.IsNullOrWhiteSpace(v)));

                if (string.IsNullOrEmpty(valor))
                    continue;

                var chaveRcd = new Rcd
                {
                    RcdRclPac = rclPac,
                    RcdRclTpcod = rclTpcod,
                    RcdRclCod = rclCod,
                    RcdRclDthr = rclDthr,
                    RcdDscCod = atr.dscCod,
                    RcdAtrNum = atr.atrNum
                };

                var rcdExist = await _registroClinicoRepository.BuscarRcdExistenteAsync(chaveRcd);
                if (rcdExist != null)
                {
                    rcdExist.RcdValor = valor;
                    await _registroClinicoRepository.AtualizarRcdAsync(rcdExist);
                }
                else
                {
                    chaveRcd.RcdValor = valor;
                    chaveRcd.RcdUnid = string.Empty;
                    await _registroClinicoRepository.AdicionarRcdAsync(chaveRcd);
                }

                // A single written attribute is enough for the caller to skip the RTF text.
                aplicado = true;
            }

            if (!aplicado)
                return false;

            rda.RdaReportProcessado = "S";
            await _registroClinicoRepository.AtualizarRdaAsync(rda);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
            return true;
        }

        /// <summary>
        /// rclTxt is passed by ref because each += builds a new string. Nothing is appended for a
        /// missing dictionary, key or item list; otherwise a break, the bold label and one line per
        /// item follow, e.g. items "a","b" under "Alergias" add " \line {\b Alergias: \b0} \line a
        /// \line b \line ".
        /// </summary>
        private static void AppendSecao(ref string rclTxt, Dictionary<string, SummaryItem>? dict, string key, string label)
        {
            if (dict == null || !dict.TryGetValue(key, out var item) || item?.Content == null || item.Content.Count == 0) return;
            rclTxt += @" \line ";
            rclTxt += $@"{{\b {label}: \b0}} \line ";
            foreach (var c in item.Content)
                rclTxt += $@"{c} \line ";
        }
    }
}
