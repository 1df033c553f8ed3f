/*
 * Builds, checks and updates clinical records and their related rows, each method opening its own
 * short-lived database context from a context factory. A stored JSON report from an audio
 * transcription is turned into RTF text and saved on the record. Other methods check whether a
 * record has an attachment or a payment that allows it to proceed, switch its block state, and
 * change the date-time part of its key while recreating linked dental-plan rows in one
 * transaction. Three per-user preference flags are also saved and read. Writes that are audited
 * call _auditoria.IniciaQuery before saving and RealizaAuditoria after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smart.Business.BLL.Orcamento;
using Smart.Business.BLL.Smc;
using Smart.Business.DML.PEP.RegistroClinico;
using Smart.Business.DTO.ESO;
using Smart.Business.DTO.RCL;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.Extensao;
using Smart.Business.Helpers.Aws;
using Smart.Database.Context;
using Smart.Database.Models;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Smart.Business.DTO.OdontogramaMod;

namespace Smart.Business.BLL.RegistroClinico;

public partial class BLLRegistroClinico : BLL
{
   /// <summary>
   /// Finds the Atr row by both keys and reads AtrFormtab as the code of an image. It then loads
   /// that image's bytes from Imgs and returns them as a Base64 string. Returns null when no Atr
   /// row matches.
   /// </summary>
   private string BuscarImagemWebDw(int atrDsc, int atrNum)
   {
      using (SmartDbRclContext _contexto = _smartDbRclContext.CreateDbContext())
      {
         var resultado = _contexto.Atrs
            .Where(x => x.AtrDsc == atrDsc && x.AtrNum == atrNum)
            .FirstOrDefault();

         if (resultado == null)
            return null;

         var chaveReferenciaImagem = resultado.AtrFormtab;

         // AtrFormtab holds the image code as text, so it is parsed to an int to compare with
         // ImgCod.
         var base64Img = _contexto.Imgs.Where(x => x.ImgCod == int.Parse(chaveReferenciaImagem)).FirstOrDefault().ImgImagem;
         return Convert.ToBase64String(base64Img);
      }
   }

   /// <summary>
   /// Converts a stored mask for the given type. Only types V, F, D, C and O produce output, and
   /// the check is case-sensitive, so a lowercase type returns "". Any other type, a null mask or a
   /// blank mask also returns "". For C and O the trimmed mask is uppercased and each "#" becomes
   /// "@".
   /// </summary>
   private string CompatibilidadeMascaraAngular(string mascara, string tipo)
   {
      if (mascara == null)
      {
         return "";
      }
      
      //remoção de espaços em branco no início e no fim
      string mascara_formatada = mascara.Trim(); 

      if (tipo == "V" || tipo == "F" || tipo == "D" || tipo == "C" || tipo == "O")
      {
         // A mask of only whitespace returns "" before any replacement is done.
         if (mascara.Trim().IsNullOrEmpty())
         {
            return "";
         }
      
         mascara_formatada = mascara_formatada
            .ToUpper()
            .Replace("#", "@");

         switch (tipo.ToUpper())
         {
            // For dates and times, the letters D, M, A, Y and H all become the digit placeholder
            // 0. Example: " dd/mm/yyyy " is trimmed and uppercased to "DD/MM/YYYY", then becomes
            // "00/00/0000".
            case "D":
               mascara_formatada = mascara_formatada
                  .ToUpper()
                  .Replace("D", "0")
                  .Replace("M", "0")
                  .Replace("A", "0")
                  .Replace("Y", "0")
                  .Replace("H", "0");
               break;
            // V and F pass the type check but always yield an empty mask.
            case "V":
            case "F":
               mascara_formatada = "";
               break;
            default:
               break;
         }
      }
      else
      {
         return "";
      }
      
      return mascara_formatada;
   }

   /// <summary>
   /// Loads the transcription row and its clinical record, builds an RTF report from the
   /// transcription's JSON, and stores it on the record. It also flags the transcription as
   /// processed. Throws SmartErrorException when the transcription is missing or its report is
   /// still empty. Returns the incoming DTO unchanged.
   /// </summary>
   public DTORegistroClinico MontarLaudoDaai(DTORegistroClinico dtoRcl)
   {
      using (SmartDbRclContext _contexto = _smartDbRclContext.CreateDbContext())
      {

         IQueryable<Rda> rda;
         // Without a transcription id, the row is matched by the record's four-part key (patient,
         // type code, code, date-time). When an id is given, the id alone decides. FirstOrDefault
         // keeps the first match.
         if (dtoRcl.RdaTranscrId == null)
         {
            rda = _contexto.Rdas.Where(x =>
                                       x.RdaRclPac == dtoRcl.RclPac &&
                x.RdaRclTpcod == dtoRcl.RclTpcod &&
                                       x.RdaRclCod == dtoRcl.RclCod &&
                                       x.RdaRclDthr == dtoRcl.RclDthr);
         }
         else
         {
            rda = _contexto.Rdas.Where(x =>
               x.RdaTranscrId == dtoRcl.RdaTranscrId);
         }

         var rdaQuery = rda.FirstOrDefault();

         if (rdaQuery == null)
         {

            throw new Business.Extensao.SmartErrorException("Transcrição de áudio do registro clínico inválida ou não encontrado.");

         }

         // An empty RdaReport means the row exists but the report is not ready yet, so the caller
         // is told to retry.
         if (rdaQuery.RdaReport.IsNullOrEmpty())
         {

            throw new Business.Extensao.SmartErrorException("Transcrição de áudio em processamento, tente novamente em alguns instantes.");

         }

         // The record is looked up by the same four-part key from the DTO.
         Rcl rclQuery = _contexto.Rcls
         .Where(x =>
            x.RclPac == dtoRcl.RclPac &&
            x.RclTpcod == dtoRcl.RclTpcod &&
            x.RclCod == dtoRcl.RclCod &&
            x.RclDthr == dtoRcl.RclDthr).FirstOrDefault();

         // The sections below read nested properties of this object without null checks, so every
         // level down to each Content must be present in the JSON.
         var resultadoDaai = JsonConvert.DeserializeObject<Business.DTO.RegistroClinico.DTORdaReport>(rdaQuery.RdaReport);

         // The document opens with "{\rtf1 " and is closed by the "}" appended at the end.
         // Headings use {\b ... \b0} for bold, and \line for line breaks.
         var rclLaudoRtf = "{\\rtf1 ";

        
         rclLaudoRtf += "{\\b Transcrição da consulta: \\b0} " + resultadoDaai.Data.Transcription + " \\line \\line ";

         // For the ICD part of the assessment, each description entry may hold several ICD
         // strings, and each string goes on its own line.
         if (resultadoDaai.Data.Report.Content.Icd_Json.Assessment.Content.Description.Content.Count > 0)
         {
            rclLaudoRtf += "{\\b Avaliação: \\b0} \\line ";

            foreach (var item in resultadoDaai.Data.Report.Content.Icd_Json.Assessment.Content.Description.Content)
            {
               foreach (var icd in item.Icd)
               {
                  rclLaudoRtf += icd + " \\line ";
               }
            }
         }

         // Each section is emitted only when its key exists and its list is not empty. The heading
         // and items then follow the order of the code. Example: "followUp" with two items appends
         // " \line {\b Acompanhamento: \b0} \line item1 \line item2 \line ".
         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Plans.Content.TryGetValue("followUp", out Business.DTO.RegistroClinico.SummaryItem plansFollowUp) && plansFollowUp.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Acompanhamento: \\b0} \\line ";

            foreach (var item in plansFollowUp.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Plans.Content.TryGetValue("forwarding", out Business.DTO.RegistroClinico.SummaryItem plansFowarding) && plansFowarding.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Encaminhamento: \\b0} \\line ";

            foreach (var item in plansFowarding.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Plans.Content.TryGetValue("examRequest", out Business.DTO.RegistroClinico.SummaryItem plansExamRequest) && plansExamRequest.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Exames Solicitados: \\b0} \\line ";

            foreach (var item in plansExamRequest.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Plans.Content.TryGetValue("orientations", out Business.DTO.RegistroClinico.SummaryItem plansOrientation) && plansOrientation.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Orientações: \\b0} \\line ";

            foreach (var item in plansOrientation.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Plans.Content.TryGetValue("medicationRequest", out Business.DTO.RegistroClinico.SummaryItem plansMedicationRequest) && plansMedicationRequest.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Medicações Prescritas: \\b0} \\line ";

            foreach (var item in plansMedicationRequest.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Objective.Content.TryGetValue("exams", out Business.DTO.RegistroClinico.SummaryItem objectiveExams) && objectiveExams.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Exames: \\b0} \\line ";

            foreach (var item in objectiveExams.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Objective.Content.TryGetValue("signs", out Business.DTO.RegistroClinico.SummaryItem objectiveSigns) && objectiveSigns.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Sinais vitais e dados antropométricos: \\b0} \\line ";

            foreach (var item in objectiveSigns.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         // This second "Avaliação" heading comes from the summary assessment, separate from the
         // ICD one above, so both headings can appear.
         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Assessment.Content.TryGetValue("description", out Business.DTO.RegistroClinico.SummaryItem assessmentDescription) && assessmentDescription.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Avaliação: \\b0} \\line ";

            foreach (var item in assessmentDescription.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Subjective.Content.TryGetValue("chiefComplaint", out Business.DTO.RegistroClinico.SummaryItem subjectiveChiefComplaint) && subjectiveChiefComplaint.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Queixa Principal: \\b0} \\line ";

            foreach (var item in subjectiveChiefComplaint.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.Subjective.Content.TryGetValue("historyOfPresentIllness", out Business.DTO.RegistroClinico.SummaryItem subjectiveHistoryOfPresentIllness) && subjectiveHistoryOfPresentIllness.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b História da doença atual: \\b0} \\line ";

            foreach (var item in subjectiveHistoryOfPresentIllness.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.HistoryOfPatient.Content.TryGetValue("habits", out Business.DTO.RegistroClinico.SummaryItem historyOfPatientHabits) && historyOfPatientHabits.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Hábitos: \\b0} \\line ";

            foreach (var item in historyOfPatientHabits.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         // This extra break is added between habits and allergies even when neither section is
         // present.
         rclLaudoRtf += " \\line ";


         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.HistoryOfPatient.Content.TryGetValue("allergies", out Business.DTO.RegistroClinico.SummaryItem historyOfPatientAllergies) && historyOfPatientAllergies.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Alergias: \\b0} \\line ";

            foreach (var item in historyOfPatientAllergies.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.HistoryOfPatient.Content.TryGetValue("medications", out Business.DTO.RegistroClinico.SummaryItem historyOfPatientMedications) && historyOfPatientMedications.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Medicações: \\b0} \\line ";

            foreach (var item in historyOfPatientMedications.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.HistoryOfPatient.Content.TryGetValue("medicalConditions", out Business.DTO.RegistroClinico.SummaryItem historyOfPatientMedicalConditions) && historyOfPatientMedicalConditions.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Condições médicas: \\b0} \\line ";

            foreach (var item in historyOfPatientMedicalConditions.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         if (resultadoDaai.Data.Report.Content.Summary_Json_Pt.PatientInformation.Content.TryGetValue("additionalInformation", out Business.DTO.RegistroClinico.SummaryItem patientInformationAdditionalInformation) && patientInformationAdditionalInformation.Content.Count > 0)
         {
            rclLaudoRtf += " \\line ";
            rclLaudoRtf += "{\\b Informações adicionais do paciente: \\b0} \\line ";

            foreach (var item in patientInformationAdditionalInformation.Content)
            {
               rclLaudoRtf += item + " \\line ";
            }
         }

         // Closes the RTF group opened at the start.
         rclLaudoRtf += "}";

         // The same RTF text is stored in both record fields.
         rclQuery.RclTxt = rclLaudoRtf;
         rclQuery.RclLaudoRtf = rclLaudoRtf;
         // "S" marks the transcription report as already turned into a report.
         rdaQuery.RdaReportProcessado = "S";

         // Auditing is started before the updates are queued and completed after SaveChanges, so
         // it brackets the write.
         _auditoria.IniciaQuery();

         _contexto.Rcls.Update(rclQuery);
         _contexto.Rdas.Update(rdaQuery);
          
         _contexto.SaveChanges();

         _auditoria.RealizaAuditoria();
         return dtoRcl;


      }
   }

   /// <summary>
   /// Busca anexo do rcl
   /// </summary>
   /// <param name="dtoRcl"></param>
   /// <returns></returns>
   public async Task<bool> VerificaAnexoRcl(DTORclPkRequest dtoRcl)
   {

      using SmartDbRclContext _contexto = await _smartDbRclContext.CreateDbContextAsync();


      // True when at least one image link row carries the record's full four-part key.
      return await _contexto.ImgRcls.AnyAsync(
         x =>
            x.ImgRclRclPac == dtoRcl.rclPac &&
            x.ImgRclRclTpcod == dtoRcl.rclTpCod &&
            x.ImgRclRclDthr == dtoRcl.rclDthr &&
            x.ImgRclRclCod == dtoRcl.rclCod
      );

   }

   /// <summary>
   /// Valida se um ato de atendimento foi pago ou negociado com o paciente
   /// </summary>
   /// <param name="dtoRcl"></param>
   public Boolean ValidarPgtoRcl(DTORclPkRequest dtoRcl)
   {

      using SmartDbRclContext _contexto = _smartDbRclContext.CreateDbContext();

      // Returns false only when the record's linked budget has a payment status whose Executavel
      // flag is not "S". Every other case returns true.
      Rcl rcl = _contexto.Rcls
      .Where(r =>
      r.RclPac == dtoRcl.rclPac &&
      r.RclCod == dtoRcl.rclCod &&
      r.RclTpcod == dtoRcl.rclTpCod &&
      r.RclDthr == dtoRcl.rclDthr
      )
      .FirstOrDefault();

      // This is a lifted comparison on a nullable value: a null RclOsm counts as false, so a
      // record with no order number skips the check and returns true.
      if (rcl.RclOsm > 0)
      {

         BLLOrp bLLOrp = _serviceProvider.GetRequiredService<BLLOrp>();
         // When RclOsm is above zero, RclOsmSerie must also have a value, because .Value throws on
         // null.
         Orp orp = bLLOrp.obterOrcamentoVinculadoPexRcl(rcl.RclOsmSerie.Value, rcl.RclOsm.Value, rcl.RclCod, rcl.RclTpcod);

         // A budget number of 0 or less, or no status code, means there is nothing to check, and
         // the result stays true.
         if (orp.OrpNum > 0 && orp.OrpPgtCodStatus is not null)
         {

            // The flag is read from the status row. Any value other than "S", including null,
            // makes the method return false.
            String StatusPgtoExecutavel = bLLOrp.StatusPgtoOrc(orp.OrpPgtCodStatus).Executavel;

            if (StatusPgtoExecutavel != "S")
            {
               return false;
            }

         }

      }

      return true;


   }

   /// <summary>
   /// Sets the record's situation to "BLQ" when isBloquear is exactly "S". Any other value,
   /// including null, sets "LDO". A missing record throws inside the try and ends as false.
   /// </summary>
   public async Task<bool> BloquearDesbloquearLaudo(DTORclPkRequest request)
   {

      try
      {
         using SmartDbRclContext _contexto = await _smartDbRclContext.CreateDbContextAsync();

         Rcl rcl = await _contexto.Rcls
            .Where(r =>
             r.RclPac == request.rclPac &&
             r.RclCod == request.rclCod &&
             r.RclTpcod == request.rclTpCod &&
             r.RclDthr == request.rclDthr
            )
            .FirstOrDefaultAsync() ?? throw new Business.Extensao.SmartErrorException();

         rcl.RclSit = request.isBloquear == "S" ? "BLQ" : "LDO";


         _contexto.Rcls.Update(rcl);


         _auditoria.IniciaQuery();

         // The save runs between the two audit calls, as in the other write methods.
         await _contexto.SaveChangesAsync();

         _auditoria.RealizaAuditoria();


      }
      catch (Exception)
      {
         // Every failure becomes false, so a caller cannot tell a missing record apart from a
         // database error.
         return false;
      }



      return true;
   }

   /// <summary>
   /// Método para atualizar a chave com base em uma chave existente.
   /// </summary>
   /// <param name="pkRcl">Chave atual do registro clínico.</param>
   /// <param name="novaPKRcl">Nova chave do registro clínico.</param>
   /// <returns>Resultado da operação de atualização.</returns>
   public async Task<bool> AtualizarChave(DTORclPkRequest pkRcl, DTORclPkRequest novaPKRcl)
   {
      // Moves a record to a new date-time in its key. Linked dental-plan rows are deleted under
      // the old key, the RCL row's rcl_dthr is updated, and the links are inserted again under the
      // new key. Only rcl_dthr changes on RCL, while the links are reinserted with all four parts
      // of novaPKRcl, so the other three parts are expected to equal the old ones.
      try
      {
         // 1. Busca IDs das tabelas vinculadas
         var odontoPlanoRclIds = await BuscarIdsOdontoPlanoRclPorChaveRclAsync(pkRcl);
         bool tabelaVinculada =  false;

         // 2. Deleta nas tabelas filhas, chave mais antiga, atualiza tabela fisicamente na origem e posteriormente tenta regravar com atualização de chave
         if (odontoPlanoRclIds != null && odontoPlanoRclIds.Any())
         {
            tabelaVinculada = true;
         }

         using var contexto = await _smartDbRclContext.CreateDbContextAsync();
         // The delete, the update and the inserts share this transaction. The commit is reached
         // only if every step succeeds. If the transaction is disposed without a commit, it is
         // rolled back.
         using var transaction = await contexto.Database.BeginTransactionAsync();

         if (tabelaVinculada)
         {
            // The doubled braces in the interpolated string produce literal {0}..{3}, which
            // ExecuteSqlRawAsync binds as parameters.
            var sqlDelete = $@"
                            DELETE FROM ODONTO_PLANO_RCL
                            WHERE rcl_pac = {{0}}
                              AND rcl_tpcod = {{1}}
                              AND rcl_cod = {{2}}
                              AND rcl_dthr = {{3}}";

            // Child rows are deleted under the old key before that key changes, and they are
            // recreated after.
            await contexto.Database.ExecuteSqlRawAsync(sqlDelete,
                pkRcl.rclPac, pkRcl.rclTpCod, pkRcl.rclCod, pkRcl.rclDthr);
         }


         var sqlRcl = $@"
                                    UPDATE RCL
                                            SET rcl_dthr    = {{0}}
                                    WHERE rcl_pac   = {{1}}
                                      AND rcl_tpcod = {{2}}
                                      AND rcl_cod   = {{3}}
                                      AND rcl_dthr  = {{4}}";

         // Parameter order matters: the new date-time binds to {0}, and the old four-part key
         // binds to {1} through {4}.
         await contexto.Database.ExecuteSqlRawAsync(sqlRcl,
             novaPKRcl.rclDthr,
             pkRcl.rclPac, pkRcl.rclTpCod, pkRcl.rclCod, pkRcl.rclDthr);


         if (tabelaVinculada)
         {
            // 3. Revincula os registros nas tabelas filhas com a nova chave RCL
            var revincularSql = $@"
                            INSERT INTO ODONTO_PLANO_RCL (rcl_pac, rcl_tpcod, rcl_cod, rcl_dthr, plano_cod, id)
                            VALUES ({{0}}, {{1}}, {{2}}, {{3}}, {{4}}, {{5}})";

            // The Id values read earlier are not reused. Each row gets a new id from the counter,
            // and only PlanoCod is carried over. Example: two linked plans mean two counter calls
            // and two inserts.
            foreach (var odontoPlanoRcl in odontoPlanoRclIds)
            {
               var contadorOid = _contadorTabela
                  .ObterContador("OPR", 0);

               await contexto.Database.ExecuteSqlRawAsync(revincularSql,
                   novaPKRcl.rclPac, novaPKRcl.rclTpCod, novaPKRcl.rclCod, novaPKRcl.rclDthr, odontoPlanoRcl.PlanoCod, contadorOid);
            }
         }

         // Confirma todas alterações
         await transaction.CommitAsync();

         return true;
      }
      catch (Exception)
      {
         // Returns false on any exception, and the uncommitted transaction is discarded when it is
         // disposed.
         return false;
      }
   }







   /// <summary>
   /// Método para buscar IDs dos registros na tabela ODONTO_PLANO_RCL filtrando por rclPac, rclTpcod, rclCod e rclDthr.
   /// </summary>
   public async Task<List<OdontoPlanoRclDto>> BuscarIdsOdontoPlanoRclPorChaveRclAsync(
       DTORclPkRequest pkRcl)
   {
      // Uses the dental context factory, not the RCL one.
      using var contextoOdonto = await _smartDbOdontoContext.CreateDbContextAsync();

      // Projects each row to only its Id and PlanoCod. Returns an empty list when nothing matches.
      return await contextoOdonto.OdontoPlanoRcls
          .Where(o =>
              o.RclPac == pkRcl.rclPac &&
              o.RclTpcod == pkRcl.rclTpCod &&
              o.RclCod == pkRcl.rclCod &&
              o.RclDthr == pkRcl.rclDthr)
          .Select(o => new OdontoPlanoRclDto
          {
            Id = o.Id,
            PlanoCod = o.PlanoCod
          })
          .ToListAsync();
   }

   /// <summary>
   /// Upserts the three per-user flags USR_LIBLD, USR_CERTLD and USR_BLQLD, storing "S" or "N" from
   /// the DTO's booleans. The work runs synchronously. It returns true once SaveChanges completes,
   /// and exceptions propagate to the caller.
   /// </summary>
   public async Task<bool> SalvarPreferenciasRclUsr(DTOUsrPreferenciasRclSalvar dtoPref)
   {
      using var contexto = _smartDbRclContext.CreateDbContext();

      string[] codigos = ["USR_LIBLD", "USR_CERTLD", "USR_BLQLD"];

      // Existing rows for the login are loaded in one query. The filter repeats the three codes
      // listed above.
      var existentes = contexto.IniUsrs
          .Where(x => x.IniUsrLogin == dtoPref.UsrLogin && (x.IniCod == "USR_LIBLD" || x.IniCod == "USR_CERTLD" || x.IniCod == "USR_BLQLD"))
          .ToList();

      var valoresNovos = new Dictionary<string, string>
      {
         ["USR_LIBLD"] = dtoPref.LiberarLaudo ? "S" : "N",
         ["USR_CERTLD"] = dtoPref.CertificarLaudo ? "S" : "N",
         ["USR_BLQLD"] = dtoPref.BloquearLaudo ? "S" : "N"
      };

      

      foreach (var codigo in codigos)
      {
         // If a code has duplicate rows, only the first one found is updated.
         var registro = existentes.FirstOrDefault(x => x.IniCod == codigo);
         if (registro != null)
         {
            // UPDATE
            registro.IniValor = valoresNovos[codigo];
            contexto.Update(registro);
         }
         else
         {
            // A missing code is inserted with IniIngCod "WEB", IniPadrao "N" and a description
            // that depends on the code.
            var novo = new IniUsr
            {
               IniIngCod = "WEB",
               IniUsrLogin = dtoPref.UsrLogin,
               IniCod = codigo,
               IniValor = valoresNovos[codigo],
               IniPadrao = "N"
            };

            if (codigo == "USR_LIBLD")
               novo.IniDescr = "PEP Gravar Laudo Liberar";
            if (codigo == "USR_CERTLD")
               novo.IniDescr = "PEP Gravar Laudo Certificar";
            if (codigo == "USR_BLQLD")
               novo.IniDescr = "PEP Gravar Laudo Bloquear";

            // INSERT
            contexto.Add(novo);
         }
      }

      // One SaveChanges persists every update and insert together. No audit calls wrap it.
      contexto.SaveChanges();
      return true;
   }

   /// <summary>
   /// Reads the three flags for a login. A missing row, or any value other than exactly "S", gives
   /// false. Example: if only USR_LIBLD = "S" is stored, LiberarLaudo is true and the other two
   /// flags are false.
   /// </summary>
   public async Task<DTOUsrPreferenciasRclSalvar> ObterPreferenciasRclUsr(string usrLogin)
{
    using var contexto = _smartDbRclContext.CreateDbContext();
    var preferencias = await contexto.IniUsrs
        .Where(x => x.IniUsrLogin == usrLogin &&
                    (x.IniCod == "USR_LIBLD" || x.IniCod == "USR_CERTLD" || x.IniCod == "USR_BLQLD"))
        .ToListAsync();
        
    return new DTOUsrPreferenciasRclSalvar
    {
        UsrLogin = usrLogin,
        LiberarLaudo = preferencias.FirstOrDefault(x => x.IniCod == "USR_LIBLD")?.IniValor == "S",
        CertificarLaudo = preferencias.FirstOrDefault(x => x.IniCod == "USR_CERTLD")?.IniValor == "S",
        BloquearLaudo = preferencias.FirstOrDefault(x => x.IniCod == "USR_BLQLD")?.IniValor == "S"
    };
} 
}
