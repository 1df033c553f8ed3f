/*
 * Saves, deletes and formats the items of a patient's prescription, stored as Psc rows grouped
 * under an Apm record. GravarReceita either updates matching rows or inserts new ones, numbering
 * them and attaching them to an Apm that novaAPM may create. ExcluirItemReceita removes one row,
 * and also the Apm once no row points to it. obterPscTxtMedicamento and
 * montarTextoReceitaImpressao build the stored and printed texts of an item. Both call
 * ConverterDadoPrescricao to turn mode, unit, route and frequency codes into words, using table
 * rows first and fixed fallback lists second. Each method opens its own short-lived context from a
 * factory, so a call never sees another call's unsaved changes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smart.Business.BLL.Documentos;
using Smart.Business.BLL.Prescricao;
using Smart.Business.DTO;
using Smart.Business.DTO.Documentos;
using Smart.Business.DTO.Prescricao;
using Smart.Business.DTO.Tasy;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Eventos;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using static Microsoft.IdentityModel.Tokens.CollectionUtilities;
using static Smart.Business.UTIL.Util;
using Console = System.Console;

namespace Smart.Business.BLL.Prescricao
{
    /// <summary>
    /// Business layer for prescriptions. Two public fields, receitaExterna and codIntegraNexodata,
    /// change how GravarReceita and novaAPM write rows, so their values travel with the instance
    /// between calls.
    /// </summary>
    public class BLLPrescricao : BLL
    {
        /// <summary>
        /// Only the Psc factory is used by the methods shown. Each method calls CreateDbContext and
        /// disposes the context at the end of its own scope.
        /// </summary>
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;
        private readonly IDbContextFactory<SmartDbPscContext> _smartDbPscContext;

        /// <summary>
        /// When true, GravarReceita builds the text of new items from the DTO rather than from the
        /// medicine table, and novaAPM stamps new Apm records with codIntegraNexodata and type "A".
        /// </summary>
        public bool receitaExterna;
        /// <summary>
        /// Copied onto ApmCodIntegraNexodata, but only by novaAPM and only while receitaExterna is
        /// true.
        /// </summary>
        public int codIntegraNexodata;
        /// <summary>
        /// Passes the shared services to the base class, then fills the claim and the audit claims
        /// from the request context when the base left them null. The audit code may need the claim
        /// before the first write.
        /// </summary>
        public BLLPrescricao(
            IDbContextFactory<SmartDbRclContext> smartDbRclContext,
            IDbContextFactory<SmartDbPscContext> smartDbPscContext,
            RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext
        ) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbRclContext = smartDbRclContext;
            _smartDbPscContext = smartDbPscContext;

            // A claim already set by the base constructor is kept; only a null one is replaced.
            if (claim == null)
            {
                claim = iRequestContext.ClaimSmart;
            }

            if (_auditoria._claimsSmart == null)
            {
                _auditoria._claimsSmart = claim;
            }
        }

        /// <summary>
        /// Accepts a batch of items for one patient and returns true, or throws. Items with PscNum
        /// &gt; 0 are edits of stored rows and the rest are inserts. All Psc changes go to one
        /// SaveChanges at the end, while any Apm is committed earlier by novaAPM.
        /// </summary>
        public bool GravarReceita(DTOPscResumo[] dtoPscResumo)
        {
            using var _contexto = _smartDbPscContext.CreateDbContext();
            short pscHsp = 0;
            short? pscApm = 0;
            bool ehEdicaoPsc = false;
            var apm1 = new Apm();

            // A null array fails inside Count() before reaching this message; an empty one throws
            // here.
            if (dtoPscResumo.Count() == 0)
            {
                throw new Exception("Objeto de receita sem nenhum item para ser gravado.");
            }
            // A single item with PscNum > 0 is enough to mark the whole batch as an edit.
            foreach (var apm in dtoPscResumo)
            {
                if (apm.PscNum > 0)
                {
                    ehEdicaoPsc = true;
                }
            }
            // An attendance record is opened here only when no item carries a PscNum, so a save that
            // mixes edits and new items reuses the record of the last edited item that was found,
            // or opens one for the new items when no edited item was found.
            // The record is written by its own context and SaveChanges before the items, so it
            // stays even if saving the items fails.
            if (!ehEdicaoPsc)
            {
                var PscPAc = dtoPscResumo[0].PscPac;
                var PscAsc = dtoPscResumo[0].PscHsp;
                int? PscMed = dtoPscResumo[0].PscMed;
                // PscPac, PscHsp and PscMed of the first item are cast to int, so a null PscMed
                // throws InvalidOperationException here.
                apm1 = novaAPM((int)PscPAc, (int)PscAsc, (int)PscMed);
            }
            // Takes the highest PscNum stored for the patient across all attendances, or 0 when
            // there are none. New items continue from it, so if the maximum is 7, three inserts
            // get 8, 9 and 10.
            int pscNumUltimaReceita = _contexto.Pscs.Where(x => x.PscPac == dtoPscResumo[0].PscPac).Select(x => (int?)x.PscNum).Max().GetValueOrDefault();
            foreach (var item in dtoPscResumo)
            {
                int pacReg = item.PscPac;
                // The mapped Psc starts with every DTO field. The branches below overwrite only
                // the fields they treat specially.
                Psc psc = item.Map<DTOPscResumo, Psc>();
                if (psc == null)
                {
                    throw new Exception("Erro ao salvar prescrição.");
                }
                // The edit branch looks up the stored row by patient, attendance, PscNum and
                // PscAsc together.
                if (psc.PscNum > 0)
                {
                    //edição
                    var pscEdit = _contexto.Pscs.Where(x =>
                                       x.PscPac == item.PscPac
                                   && x.PscHsp == item.PscHsp
                                   && x.PscNum == item.PscNum
                                   && (int)x.PscAsc == item.PscAsc).FirstOrDefault();
                    // When no stored row matches, the item is skipped without error. It is neither
                    // updated nor inserted.
                    if (pscEdit != null)
                    {
                        // The medicine text is built from the incoming values before the
                        // missing-quantity defaults below are applied, so those defaults do not
                        // appear in the text of an edited item. Code and dose are copied from psc
                        // to the stored row here; quantity and quantity unit are copied after the
                        // defaults below.
                        var bul = _contexto.Buls.Where(x => x.BulMed == psc.PscCod).FirstOrDefault();
                        var pscTxt = obterPscTxtMedicamento(psc, bul);

                        {
                            pscEdit.PscCod = psc.PscCod;
                            pscEdit.PscDose = psc.PscDose;
                        }

                        // The defaults come from the medicine row and apply only to type "M" items
                        // whose incoming quantity or quantity unit is null or "".
                        if (psc.PscTip == "M")
                        {
                            if (item.PscQtd == null || item.PscQtd == "")
                            {
                                psc.PscQtd = bul.BulQt;
                            }
                            if (item.PscUnidqt == null || item.PscUnidqt == "")
                            {
                                psc.PscUnidqt = bul.BulApr;
                            }
                        }

                        pscEdit.PscQtd = psc.PscQtd;
                        pscEdit.PscUnidqt = psc.PscUnidqt;

                        // Blank or whitespace-only fields are stored as null, so clearing a field
                        // in the DTO clears it in the row.
                        pscEdit.PscUnid = string.IsNullOrWhiteSpace(psc.PscUnid) ? null : psc.PscUnid;
                        pscEdit.PscVia = string.IsNullOrWhiteSpace(psc.PscVia) ? null : psc.PscVia;
                        pscEdit.PscUso = string.IsNullOrWhiteSpace(psc.PscUso) ? null : psc.PscUso;
                        pscEdit.PscModo = string.IsNullOrWhiteSpace(psc.PscModo) ? null : psc.PscModo;
                        pscEdit.PscObs = string.IsNullOrWhiteSpace(psc.PscObs) ? null : psc.PscObs;
                        pscEdit.PscTxt = string.IsNullOrWhiteSpace(pscTxt) ? null : pscTxt;
                        pscEdit.PscDescr = string.IsNullOrWhiteSpace(psc.PscDescr) ? null : psc.PscDescr;

                        _contexto.Pscs.Update(pscEdit);
                        // Keeps the attendance and Apm of the last updated row. The insert branch
                        // below reuses them when the Apm is above zero; a null PscApm fails that
                        // test.
                        pscHsp = psc.PscHsp;
                        pscApm = psc.PscApm;
                    }
                }
                else
                {
                    //inclusao 
                    pscNumUltimaReceita += 1;
                    {
                        // In this branch PscStat is left as mapped from the DTO. The internal
                        // branch forces it to "A".
                        if (receitaExterna == true)
                        {
                            psc.PscTip = item.PscTip;
                            psc.PscHsp = item.PscHsp;
                            // Type "I" items get a fixed text. Other external items take the free
                            // text sent in PscTxtReceitaExterna for both the full and the short
                            // text.
                            if (item.PscTip == "I")
                            {
                                psc.PscTxt = "RECEITA EXTERNA";
                                psc.PscTxtResumido = "RECEITA EXTERNA";
                            }
                            else
                            {
                                psc.PscTxt = item.PscTxtReceitaExterna;
                                psc.PscTxtResumido = item.PscTxtReceitaExterna;
                            }
                        }
                        else
                        {
                            // Unlike the edit branch, the quantity defaults here are set before
                            // the text is built, so they appear in the stored text of new items.
                            var bul = _contexto.Buls.Where(x => x.BulMed == psc.PscCod).FirstOrDefault();
                            if (psc.PscTip == "M")
                            {
                                if (item.PscQtd == null || item.PscQtd == "")
                                {
                                    psc.PscQtd = bul.BulQt;
                                }
                                if (item.PscUnidqt == null || item.PscUnidqt == "")
                                {
                                    psc.PscUnidqt = bul.BulApr;
                                }
                            }
                            var pscTxt = obterPscTxtMedicamento(psc, bul);
                            psc.PscTxt = pscTxt;
                            psc.PscTxtResumido = pscTxt;
                            psc.PscStat = "A";
                        }
                    }
                    /// APM
                    if (pscApm > 0)
                    {
                        // New items go under the Apm of the last edited row, when one was updated
                        // in this batch.
                        psc.PscHsp = pscHsp;
                        psc.PscApm = pscApm;
                    }
                    else
                    {
                        // apm1 is filled up front when no item is an edit. If edits were present
                        // but none matched a stored row, a record is opened for the new items here.
                        if (apm1.ApmNum == 0)
                        {
                            apm1 = novaAPM((int)item.PscPac, (int)item.PscHsp, (int)item.PscMed);
                        }
                        psc.PscHsp = apm1.ApmHsp;
                        psc.PscApm = apm1.ApmNum;
                    }
                    // Start and update times get the same unit-local time, taken per item, so
                    // items in one batch can differ slightly.
                    var dataAtual = _fusoHorario.ObterHoraUnidade();

                    psc.PscDhini = dataAtual;
                    psc.PscDhat = dataAtual;
                    // The running number is cast to short to fit PscNum.
                    psc.PscNum = (short)pscNumUltimaReceita;

                    _contexto.Add(psc);
                }
            }
            // Every write in this class sits between IniciaQuery and RealizaAuditoria, with
            // SaveChanges in between.
            _auditoria.IniciaQuery();
            _contexto.SaveChanges();
            _auditoria.RealizaAuditoria();
            return true;
        }

        /// <summary>
        /// Deletes one item matched by patient, attendance, PscNum and PscAsc. If that was the last
        /// item under its Apm, the Apm is deleted too. Returns true, or throws when a row is not
        /// found.
        /// </summary>
        public bool ExcluirItemReceita(DTOPscResumo dtoPscResumo)
        {
            using var _contexto = _smartDbPscContext.CreateDbContext();
            var pscEdit = _contexto.Pscs.Where(x =>
                                     x.PscPac == dtoPscResumo.PscPac
                                  && x.PscHsp == dtoPscResumo.PscHsp
                                  && x.PscNum == dtoPscResumo.PscNum
                                  && (int)x.PscAsc == dtoPscResumo.PscAsc).FirstOrDefault();

            // A missing item throws before anything is removed.
            if (pscEdit == null)
            {
                throw new SmartErrorException("Prescrição não encontrada!");
            }
            // The item removal is committed on its own, so it persists even if the Apm step below
            // throws.
            _auditoria.IniciaQuery();
            _contexto.Remove(pscEdit);
            _contexto.SaveChanges();
            _auditoria.RealizaAuditoria();
            // pscEdit is no longer in the database, but its in-memory PscApm still holds the Apm
            // number to look for among the remaining rows.
            var jaExistePscVinculadaAPM = _contexto.Pscs.Where(x =>
                                     x.PscPac == dtoPscResumo.PscPac
                                  && x.PscHsp == dtoPscResumo.PscHsp
                                  && x.PscApm == pscEdit.PscApm
                                  ).FirstOrDefault();
            // The Apm is removed only when no other row of the same patient and attendance still
            // points to it.
            if (jaExistePscVinculadaAPM == null)
            {
                var Apm = _contexto.Apms.Where(x => x.ApmPac == dtoPscResumo.PscPac
                                                    && x.ApmHsp == dtoPscResumo.PscHsp
                                                    && (int)x.ApmNum == pscEdit.PscApm)
                                           .FirstOrDefault();
                // If every item of an Apm is gone but the Apm row itself is missing, this throws
                // after the item was already deleted.
                if (Apm == null)
                {
                    throw new SmartErrorException("APM não encontrada!");
                }
                _auditoria.IniciaQuery();
                _contexto.Remove(Apm);
                _contexto.SaveChanges();
                _auditoria.RealizaAuditoria();
            }
            return true;
        }
        /// <summary>
        /// Creates and commits an Apm with the next number for the patient and attendance, then
        /// returns it. With buscaHsp true and hspNum 0, it uses the highest active attendance of
        /// the patient; if none is active, it stays at 0.
        /// </summary>
        public Apm novaAPM(int pacReg, int hspNum, int psvCod, bool buscaHsp = false)
        {
            using var _contexto = _smartDbPscContext.CreateDbContext();
            // Verificar se hspNum esta zerado, se estiver busca qualquer hsp ativa no sistema para esse paciente...
            if (hspNum == 0 && buscaHsp)
            {
                // Only attendances with HspStat "A" are considered. GravarReceita never passes
                // buscaHsp, so it never reaches this lookup.
                var hsps = _contexto.Hsps.Where(x => x.HspPac == pacReg && x.HspStat == "A").ToList();
                if (hsps.Count > 0)
                {
                    hspNum = hsps.Max(x => x.HspNum);
                }
            }

            // Highest ApmNum for this patient and attendance plus one. Stored numbers 1, 2 and 3
            // give 4, and no rows give 1.
            var NMaxAPM = _contexto.Apms.Where(x => x.ApmPac == pacReg && x.ApmHsp == hspNum).Select(x => (int?)x.ApmNum).Max().GetValueOrDefault();
            NMaxAPM = (short)(NMaxAPM + 1);
            var dataAtual = _fusoHorario.ObterHoraUnidade();

            // The type comes from the ini key CONSULT/APM_TIPO_DEFAULT with "P" as fallback.
            // ApmUtcIso holds DateTime.UtcNow formatted with the current culture's default
            // ToString format.
            var Apm = new Apm
            {
                ApmNum = (short)NMaxAPM,
                ApmPac = pacReg,
                ApmHsp = (short)hspNum,
                ApmMed = psvCod,
                ApmMedAss = psvCod,
                ApmDthr = dataAtual,
                ApmArea = "M",
                ApmQtDias = 0,
                ApmTipo = _ini.GetIni("CONSULT", "APM_TIPO_DEFAULT", "P"),
                ApmDthrAtual = dataAtual,
                ApmUtcIso = DateTime.UtcNow.ToString(),
                ApmDthrRegIndVerao = "N",
                ApmIndVeraoDigit = "N"
            };

            // These overrides happen after the initializer, so an external prescription always
            // gets type "A" whatever the ini says.
            if (receitaExterna == true)
            {
                Apm.ApmCodIntegraNexodata = codIntegraNexodata;
                Apm.ApmTipo = "A";
            }

            // The record is committed immediately in its own context, before the caller saves any
            // Psc that refers to ApmNum.
            _contexto.Add(Apm);
            _auditoria.IniciaQuery();
            _contexto.SaveChanges();
            _auditoria.RealizaAuditoria();
            return Apm;
        }

        /// <summary>
        /// Builds the printed text of one item. The mode name comes first as a header line with a
        /// blank line after it. The dose line has no "Uso: " prefix, and observations come after a
        /// blank line. Any PscTip other than A, D, P, H, M or X returns "".
        /// </summary>
        public string montarTextoReceitaImpressao(Psc psc)
        {
            using var _contexto = _smartDbPscContext.CreateDbContext();
            string pscTxtMedicamento = "";
            string pscDoseConvertido = "";
            string pscVia = "";
            string pscUso = "";
            string pscUnd = "";
            string pscModo = "";
            string pscDoseCalcUnd = "";
            string enter = "\r\n";

            // Loaded before the switch and used only by the M/X branch. A missing row is an error
            // only for type "M".
            var bul = _contexto.Buls.Where(x => x.BulMed == psc.PscCod).FirstOrDefault();

            switch (psc.PscTip)
            {
                case "A":
                case "D":
                case "P":
                case "H":
                    var tamDefGraficoPsc = _ini.GetIni("ASSIST", "TAMDFPSCDE", "S");
                    // Activity types need PscAdp, and the Adps row must match both the code and
                    // the item type, or a warning is thrown.
                    if (psc.PscAdp.IsNullOrEmpty())
                    {
                        throw new SmartWarningException("É necessário informar o código da atividade.");
                    }
                    var adp = _contexto.Adps.Where(x => x.AdpCod == psc.PscAdp && x.AdpTipo == psc.PscTip).FirstOrDefault();
                    if (adp == null)
                    {
                        throw new SmartWarningException("Atividade não encontrada.");
                    }

                    // The extended name is used only when AdpNome is empty and the extended name
                    // is not; otherwise AdpNome is used, even if empty.
                    if (adp.AdpNome.Length < 1 && !string.IsNullOrEmpty(adp.AdpNomeExtendido))
                    {
                        pscTxtMedicamento = adp.AdpNomeExtendido;
                    }
                    else
                    {
                        pscTxtMedicamento = adp.AdpNome;
                    }
                    //Em suspenso
                    if (psc.PscStat == "S")
                    {
                        // A suspended item shows only the prefixed name and, when present, the
                        // suspension date. Quantity, frequency and observations are left out.
                        if (psc.PscDhSuspenso == null)
                        {
                            pscTxtMedicamento = "SUSPENSO: " + pscTxtMedicamento;
                        }
                        else
                        {
                            pscTxtMedicamento = "SUSPENSO: " + pscTxtMedicamento + " a partir de " + psc.PscDhSuspenso.Value.ToString("dd/MM/yyyy");
                        }

                    }
                    else
                    {
                        // The name is padded with dots, or cut, to exactly 53 characters before
                        // the quantity, and only when the quantity parses as an integer above 1.
                        // "Curativo" with quantity "3" gives "Curativo " plus 44 dots, two spaces
                        // and "3".
                        if (int.TryParse(psc.PscQtd?.Trim(), out int qtd) && qtd > 1)
                        {
                            pscTxtMedicamento = (pscTxtMedicamento.Trim() + " " + new string('.', 53)).Substring(0, 53) + "  " + psc.PscQtd?.Trim();
                        }

                        if (!string.IsNullOrWhiteSpace(psc.PscUso))
                        {
                            // "OBS" and "OB" are not translated as frequencies. In this branch the
                            // observation text is added separately below.
                            if (psc.PscUso != "OBS" && psc.PscUso != "OB")
                            {
                                pscTxtMedicamento = pscTxtMedicamento + ", " + ConverterDadoPrescricao(psc.PscUso.Trim(), "USO");
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(psc.PscObs))
                        {
                            pscTxtMedicamento = pscTxtMedicamento + enter + psc.PscObs.Trim();
                        }
                    }
                    break;
                case "M":
                // Behaves as case "X". M and X share the same layout, but only "M" must have a
                // medicine code and a medicine row.
                case var _ when psc.PscTip == "X":
                    if (psc.PscTip == "M")
                    {
                        if (psc.PscCod.IsNullOrEmpty())
                        {
                            throw new SmartWarningException("É necessário informar o código do medicamento.");
                        }
                        if (bul == null)
                        {
                            throw new SmartWarningException("Medicamento não encontrado.");
                        }
                    }

                    if (!psc.PscUnidqt.IsNullOrEmpty())
                    {
                        var trataTipoApresentacaoDeQuantidade = ConverterDadoPrescricao(psc.PscUnidqt, "UND");
                    }
                    // A dose of "NE" prints as no dose. Any other dose is trimmed.
                    if (psc.PscDose == "NE")
                    {
                        pscDoseConvertido = "";
                    }
                    else
                    {
                        pscDoseConvertido = psc.PscDose?.Trim();
                    }

                    // Applies only to medicines whose BulModo is "INF" and that have no quantity.
                    // The rate unit and a whole-number quotient are appended to the dose.
                    if (bul != null && !bul.BulModo.IsNullOrEmpty() && bul.BulModo.Trim() == "INF" && psc.PscQtd.IsNullOrEmpty())
                    {
                        {
                            int BunCalc = 0;

                            if (psc.PscUnid == "GTM")
                            {
                                BunCalc = 20;
                            }
                            else if (psc.PscUnid == "MGM")
                            {
                                BunCalc = 60;
                            }

                            // Integer division: dose "100" with unit "GTM" gives 100 / 20 = 5, and
                            // with "MGM" gives 100 / 60 = 1. A dose that is not an integer skips
                            // the block.
                            if (BunCalc > 0 && int.TryParse(psc.PscDose, out int dose))
                            {
                                dose = dose / BunCalc;

                                pscDoseConvertido = pscDoseConvertido.Trim() + " " + ConverterDadoPrescricao(psc.PscUnid, "UND");

                                pscDoseConvertido = pscDoseConvertido + " " + dose.ToString() + " ";
                            }
                        }
                    }

                    // Unit row for PscUnid, read only for its calculation fields when building the
                    // bracketed or "SC:" suffix below.
                    var BunCalcSupcor = _contexto.Buns.Where(x => x.BunCod == psc.PscUnid).FirstOrDefault();

                    // With frequency "OBS" or "OB", the observation text takes the place of the
                    // frequency after the route.
                    if (psc.PscUso == "OBS" || psc.PscUso == "OB")
                    {
                        pscUso = psc.PscObs;
                    }
                    else
                    {
                        pscUso = ConverterDadoPrescricao(psc.PscUso, "USO");
                    }

                    pscModo = ConverterDadoPrescricao(psc.PscModo, "MDO");
                    pscVia = ConverterDadoPrescricao(psc.PscVia, "VIA");
                    pscUnd = ConverterDadoPrescricao(psc.PscUnid, "UND");
                    string pscDoseCalcUndConvertido = "";
                    //Quando não é NE a dose vem com branco
                    if (IsNullOrEmpty(pscDoseConvertido))
                    {
                        pscDoseConvertido = "";
                    }

                    // The suffix needs a non-empty dose and a unit row. When BunBunCodCalc is set,
                    // its bracketed form replaces any "SC: ..." text built just before.
                    if (pscDoseConvertido.Length > 0 && BunCalcSupcor != null)
                    {
                        if (!BunCalcSupcor.BunCalc.IsNullOrEmpty())
                        {
                            if (psc.PscSupCorp > 0 && !psc.PscDoseCalc.IsNullOrEmpty())
                            {
                                pscDoseCalcUndConvertido = "SC: " + psc.PscSupCorp + "m2 " + psc.PscDoseCalc;
                            }
                        }
                        if (!BunCalcSupcor.BunBunCodCalc.IsNullOrEmpty())
                        {
                            pscDoseCalcUndConvertido = " (" + ConverterDadoPrescricao(BunCalcSupcor.BunBunCodCalc, "UND") + " " + BunCalcSupcor.BunBunCodCalc.ToString() + ")";
                        }
                    }

                    // Type "M" uses the medicine label and type "X" uses the free description.
                    // Both are followed by one space.
                    if (psc.PscTip == "M")
                    {
                        pscTxtMedicamento = bul.BulRotulo + " ";
                    }
                    else
                    {
                        pscTxtMedicamento = psc.PscDescr + " ";
                    }

                    // Dots fill the line so that label plus quantity reach 53 characters. A
                    // 15-character "DIPIRONA 500MG " with quantity "10" gets 36 dots, then " " and
                    // the unit name. Longer labels get no dots.
                    if (!psc.PscQtd.IsNullOrEmpty())
                    {
                        var espacosEmBranco = Math.Max(0, 53 - (pscTxtMedicamento.Length + psc.PscQtd.Length));
                        string unidQt = ConverterDadoPrescricao(psc.PscUnidqt, "UND");
                        pscTxtMedicamento = pscTxtMedicamento + (new string('.', espacosEmBranco)) + psc.PscQtd.Trim() + " " + unidQt.Trim();
                    }

                    if (!string.IsNullOrEmpty(psc.PscModo))
                    {
                        // Only the mode's name is kept, and it goes on the header line. A code
                        // with no Bmos row leaves the header empty.
                        var modo = _contexto.Bmos.Where(x => x.BmoCod == psc.PscModo).FirstOrDefault();
                        if (modo != null)
                        {
                            pscDoseCalcUnd = modo.BmoNome;
                        }
                    }

                    if (IsNullOrEmpty(pscDoseConvertido))
                    {
                        pscDoseConvertido = "";
                    }

                    if (!pscUnd.IsNullOrEmpty())
                    {
                        pscDoseConvertido = pscDoseConvertido + " " + pscUnd;
                    }

                    if (!pscDoseCalcUndConvertido.IsNullOrEmpty())
                    {
                        pscDoseConvertido = pscDoseConvertido + " " + pscDoseCalcUndConvertido;
                    }

                    // Layout: header, blank line, label line, then the dose line. The route and
                    // frequency are appended to the dose line, each after ", ".
                    pscTxtMedicamento = pscDoseCalcUnd + enter + enter + pscTxtMedicamento + enter + pscDoseConvertido;

                    if (!pscVia.IsNullOrEmpty())
                    {
                        pscTxtMedicamento = pscTxtMedicamento + ", " + pscVia;
                    }

                    if (!pscUso.IsNullOrEmpty())
                    {
                        pscTxtMedicamento = pscTxtMedicamento + ", " + pscUso;
                    }


                    //Obs
                    if (!psc.PscObs.IsNullOrEmpty())
                    {
                        // Observations are appended even when they already took the frequency's
                        // place, so the text can appear twice.
                        pscTxtMedicamento = pscTxtMedicamento + enter + enter + psc.PscObs;
                    }

                    break;
            }
            return pscTxtMedicamento;

        }

        /// <summary>
        /// Builds the text stored in PscTxt and PscTxtResumido, with the medicine row passed in by
        /// the caller. It uses the same rules as montarTextoReceitaImpressao, except the layout: a
        /// label line, then "Uso: " with dose, route, frequency and mode, then observations on the
        /// next line.
        /// </summary>
        public string obterPscTxtMedicamento(Psc psc, Bul bul)
        {
            using var _contexto = _smartDbPscContext.CreateDbContext();
            string pscTxtMedicamento = "";
            string pscDoseConvertido = "";
            string pscVia = "";
            string pscUso = "";
            string pscUnd = "";
            string pscModo = "";
            string pscDoseCalcUnd = "";
            string enter = "\r\n";

            // Types other than A, D, P, H, M and X return "", and GravarReceita stores that empty
            // text.
            switch (psc.PscTip)
            {
                case "A":
                case "D":
                case "P":
                case "H":
                    var tamDefGraficoPsc = _ini.GetIni("ASSIST", "TAMDFPSCDE", "S");
                    if (psc.PscAdp.IsNullOrEmpty())
                    {
                        throw new SmartWarningException("É necessário informar o código da atividade.");
                    }
                    var adp = _contexto.Adps.Where(x => x.AdpCod == psc.PscAdp && x.AdpTipo == psc.PscTip).FirstOrDefault();
                    if (adp == null)
                    {
                        throw new SmartWarningException("Atividade não encontrada.");
                    }

                    if (adp.AdpNome.Length < 1 && !string.IsNullOrEmpty(adp.AdpNomeExtendido))
                    {
                        pscTxtMedicamento = adp.AdpNomeExtendido;
                    }
                    else
                    {
                        pscTxtMedicamento = adp.AdpNome;
                    }
                    //Em suspenso
                    if (psc.PscStat == "S")
                    {
                        if (psc.PscDhSuspenso == null)
                        {
                            pscTxtMedicamento = "SUSPENSO: " + pscTxtMedicamento;
                        }
                        else
                        {
                            pscTxtMedicamento = "SUSPENSO: " + pscTxtMedicamento + " a partir de " + psc.PscDhSuspenso.Value.ToString("dd/MM/yyyy");
                        }

                    }
                    else
                    {
                        if (int.TryParse(psc.PscQtd?.Trim(), out int qtd) && qtd > 1)
                        {
                            pscTxtMedicamento = (pscTxtMedicamento.Trim() + " " + new string('.', 53)).Substring(0, 53) + "  " + psc.PscQtd?.Trim();
                        }

                        if (!string.IsNullOrWhiteSpace(psc.PscUso))
                        {
                            if (psc.PscUso != "OBS" && psc.PscUso != "OB")
                            {
                                pscTxtMedicamento = pscTxtMedicamento + ", " + ConverterDadoPrescricao(psc.PscUso.Trim(), "USO");
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(psc.PscObs))
                        {
                            pscTxtMedicamento = pscTxtMedicamento + enter + psc.PscObs.Trim();
                        }
                    }
                    break;
                case "M":
                case var _ when psc.PscTip == "X":
                    if (psc.PscTip == "M")
                    {
                        if (psc.PscCod.IsNullOrEmpty())
                        {
                            throw new SmartWarningException("É necessário informar o código do medicamento.");
                        }
                        // This check runs before any use of bul in the method, so for type "M" a
                        // missing medicine row ends here with a warning.
                        if (bul == null)
                        {
                            throw new SmartWarningException("Medicamento não encontrado.");
                        }
                    }

                    if (!psc.PscUnidqt.IsNullOrEmpty())
                    {
                        string trataTipoApresentacaoDeQuantidade = ConverterDadoPrescricao(psc.PscUnidqt, "UND");
                    }
                    if (psc.PscDose == "NE")
                    {
                        pscDoseConvertido = "";
                    }
                    else
                    {
                        // Unlike the print version, the dose is not trimmed here. Spaces sent in
                        // PscDose stay in the text unless the INF block below rebuilds it.
                        pscDoseConvertido = psc.PscDose;
                    }

                    if (bul != null && !bul.BulModo.IsNullOrEmpty() && bul.BulModo.Trim() == "INF" && psc.PscQtd.IsNullOrEmpty())
                    {
                        {
                            int BunCalc = 0;

                            if (psc.PscUnid == "GTM")
                            {
                                BunCalc = 20;
                            }
                            else if (psc.PscUnid == "MGM")
                            {
                                BunCalc = 60;
                            }

                            // Same integer quotient as the print version: "120" with "GTM" gives
                            // 6.
                            if (BunCalc > 0 && int.TryParse(psc.PscDose, out int dose))
                            {
                                dose = dose / BunCalc;

                                pscDoseConvertido = (pscDoseConvertido.Trim() + " " + ConverterDadoPrescricao(psc.PscUnid, "UND"));

                                pscDoseConvertido = pscDoseConvertido + " " + dose.ToString() + " ";
                            }
                        }
                    }

                    var BunCalcSupcor = _contexto.Buns.Where(x => x.BunCod == psc.PscUnid).FirstOrDefault();

                    if (psc.PscUso == "OBS" || psc.PscUso == "OB")
                    {
                        pscUso = psc.PscObs;
                    }
                    else
                    {
                        pscUso = ConverterDadoPrescricao(psc.PscUso, "USO");
                    }

                    pscModo = ConverterDadoPrescricao(psc.PscModo, "MDO");
                    pscVia = ConverterDadoPrescricao(psc.PscVia, "VIA");
                    pscUnd = ConverterDadoPrescricao(psc.PscUnid, "UND");
                    string pscDoseCalcUndConvertido = "";
                    //Quando não é NE a dose vem com branco
                    if (IsNullOrEmpty(pscDoseConvertido))
                    {
                        pscDoseConvertido = "";
                    }

                    if (pscDoseConvertido.Length > 0 && BunCalcSupcor != null)
                    {
                        if (!BunCalcSupcor.BunCalc.IsNullOrEmpty())
                        {
                            if (psc.PscSupCorp > 0 && !psc.PscDoseCalc.IsNullOrEmpty())
                            {
                                pscDoseCalcUndConvertido = "SC: " + psc.PscSupCorp + "m2 " + psc.PscDoseCalc;
                            }
                        }

                        if (!BunCalcSupcor.BunBunCodCalc.IsNullOrEmpty())
                        {
                            pscDoseCalcUndConvertido = " (" + ConverterDadoPrescricao(BunCalcSupcor.BunBunCodCalc, "UND") + " " + BunCalcSupcor.BunBunCodCalc.ToString() + ")";
                        }
                    }

                    // A type "X" item with a null PscDescr starts with just the space.
                    if (psc.PscTip == "M")
                    {
                        pscTxtMedicamento = bul.BulRotulo + " ";
                    }
                    else
                    {
                        pscTxtMedicamento = psc.PscDescr + " ";
                    }

                    // The same 53-character dot fill as the print version, measured on the label
                    // plus its trailing space and the untrimmed quantity.
                    if (!psc.PscQtd.IsNullOrEmpty())
                    {
                        var espacosEmBranco = Math.Max(0, 53 - (pscTxtMedicamento.Length + psc.PscQtd.Length));
                        string unidQt = ConverterDadoPrescricao(psc.PscUnidqt, "UND");
                        pscTxtMedicamento = pscTxtMedicamento + (new string('.', espacosEmBranco)) + psc.PscQtd.Trim() + " " + unidQt.Trim();
                    }

                    if (IsNullOrEmpty(pscDoseConvertido))
                    {
                        pscDoseConvertido = "";
                    }

                    if (!pscUnd.IsNullOrEmpty())
                    {
                        pscDoseConvertido = pscDoseConvertido + " " + pscUnd;
                    }

                    if (!pscDoseCalcUndConvertido.IsNullOrEmpty())
                    {
                        pscDoseConvertido = pscDoseConvertido + " " + pscDoseCalcUndConvertido;
                    }

                    // With no table rows for the codes, dose "500", unit "MG", route "OR" and
                    // frequency "8/8" give "Uso: 500 mg,  via oral, de 8 em 8 horas". The double
                    // space comes from the route fallback's own leading space.
                    pscTxtMedicamento = pscTxtMedicamento + enter + "Uso: " + pscDoseConvertido;

                    if (!pscVia.IsNullOrEmpty())
                    {
                        pscTxtMedicamento = pscTxtMedicamento + ", " + pscVia;
                    }

                    if (!pscUso.IsNullOrEmpty())
                    {
                        pscTxtMedicamento = pscTxtMedicamento + ", " + pscUso;
                    }

                    // The mode name is appended after a single space, without a comma.
                    if (!pscModo.IsNullOrEmpty())
                    {
                        pscTxtMedicamento = pscTxtMedicamento + " " + pscModo;
                    }
                    //Obs
                    if (!psc.PscObs.IsNullOrEmpty())
                    {
                        // Observations go on the next line with no blank line in between.
                        pscTxtMedicamento = pscTxtMedicamento + enter + psc.PscObs;
                    }

                    break;
            }
            return pscTxtMedicamento;

        }

        //Formata campos de receita.
        public string ConverterDadoPrescricao(string p_pscdado, string p_psctpdado)
        {
            // Translates a code into its full name, or into its abbreviation when the type ends in
            // "_R". MDO, UND, VIA and USO read their tables first. UND, VIA and USO then fall back
            // to fixed lists, and MDO falls back to "". An unknown type returns "", and a null
            // type throws on EndsWith after the switch.
            using var _contexto = _smartDbPscContext.CreateDbContext();
            string sDado = string.Empty;
            string sDadoR = string.Empty;
            string sDadoAvulso = string.Empty;

            switch (p_psctpdado)
            {
                case "MDO":
                case "MDO_R":
                    var pscModoDtoComplmentar = _contexto.Bmos.Where(x => x.BmoCod == p_pscdado).Select(x => new { x.BmoNome, x.BmoAbrev }).FirstOrDefault();
                    if (pscModoDtoComplmentar != null)
                    {
                        sDado = pscModoDtoComplmentar.BmoNome ?? "?";
                        sDadoR = pscModoDtoComplmentar.BmoAbrev ?? "?";
                        // A name containing '[' makes both results empty. A null name or
                        // abbreviation becomes "?".
                        if (sDado.Contains('['))
                        {
                            p_pscdado = "";
                            sDado = "";
                        }
                        else
                        {
                            p_pscdado = sDado;
                            sDado = sDadoR;
                        }
                    }
                    else
                    {
                        p_pscdado = "";
                        sDado = "";
                    }
                    break;
                case "UND":
                case "UND_R":
                    var undMedida = _contexto.Buns.Where(b => b.BunCod == p_pscdado)
                                                   .Select(b => new { b.BunNome, b.BunAbrev })
                                                   .FirstOrDefault();

                    if (undMedida != null)
                    {
                        sDado = undMedida.BunNome ?? "?";
                        sDadoR = undMedida.BunAbrev ?? "?";
                        if (sDado.Contains('['))
                        {
                            p_pscdado = "";
                            sDado = "";
                        }
                        else
                        {
                            p_pscdado = sDado;
                            sDado = sDadoR;
                        }
                    }
                    else
                    {
                        // With no unit row, the fallback list decides. Its default keeps the code
                        // itself as the full name and leaves the abbreviation "".
                        UnidadeCasosEspecificos(ref p_pscdado, ref sDado);
                    }
                    break;

                case "VIA":
                case "VIA_R":
                    var viaMedida = _contexto.Bvis.Where(b => b.BviCod == p_pscdado)
                                                   .Select(b => new { b.BviNome, b.BviAbrev })
                                                   .FirstOrDefault();
                    if (viaMedida != null)
                    {
                        sDado = viaMedida.BviNome ?? "?";
                        sDadoR = viaMedida.BviAbrev ?? "?";
                        if (sDado.Contains('['))
                        {
                            p_pscdado = "";
                            sDado = "";
                        }
                        else
                        {
                            p_pscdado = sDado;
                            sDado = sDadoR;
                        }
                    }
                    else
                    {
                        ViaCasosEspecificos(ref p_pscdado, ref sDado);
                    }
                    break;
                case "USO":
                case "USO_R":
                    var usoMedida = _contexto.Buss.Where(b => b.BusCod == p_pscdado)
                                                   .Select(b => new { b.BusNome, b.BusAbrev })
                                                   .FirstOrDefault();
                    if (usoMedida != null)
                    {
                        sDado = usoMedida.BusNome ?? "?";
                        sDadoR = usoMedida.BusAbrev ?? "?";
                        if (sDado.Contains('['))
                        {
                            p_pscdado = "";
                            sDado = "";
                        }
                        else
                        {
                            // Frequencies found in the table get a leading space. Fallback
                            // frequencies do not, so "8/8" reads "de 8 em 8 horas" either way,
                            // with or without the space.
                            p_pscdado = " " + sDado;
                            sDado = " " + sDadoR;
                        }
                    }
                    else
                    {
                        UsoCasosEspecificos(ref p_pscdado, ref sDado);
                    }
                    break;

                // Types other than the eight listed, for example "DOSE", give "".
                default:
                    p_pscdado = "";
                    sDado = "";
                    break;
            }

            // p_pscdado holds the full name and sDado holds the abbreviation at this point,
            // whichever branch ran.
            return p_psctpdado.EndsWith("_R") ? sDado : p_pscdado; // Retorna abreviação ou descrição
        }

        /// <summary>
        /// Fixed unit names used when the unit table has no row. "NE" yields two empty strings. An
        /// unknown code stays as the full name, or "" if null, and the abbreviation keeps the value
        /// passed in.
        /// </summary>
        private void UnidadeCasosEspecificos(ref string p_pscdado, ref string sDadoR)
        {
            switch (p_pscdado)
            {
                case "AMP": p_pscdado = "ampola(s)"; sDadoR = "AMP"; break;
                case "FRC": p_pscdado = "Frasco(s)"; sDadoR = "FRC"; break;
                case "FAP": p_pscdado = "frasco(s) ampola"; sDadoR = "frasco(s) ampola"; break;
                case "CPS": p_pscdado = "cápsula(s)"; sDadoR = "CAP"; break;
                case "CMP": p_pscdado = "comprimido(s)"; sDadoR = "CMP"; break;
                case "DRG": p_pscdado = "drágea(s)"; sDadoR = "DRG"; break;
                case "ML": p_pscdado = "ml"; sDadoR = "ml"; break;
                case "MLH": p_pscdado = "ml/h"; sDadoR = "ml/h"; break;
                case "GTS": p_pscdado = "gota(s)"; sDadoR = "gotas"; break;
                case "GTM": p_pscdado = "gota(s)/min"; sDadoR = "gotas/min"; break;
                case "MGM": p_pscdado = "microgota(s)/min"; sDadoR = "microgotas/min"; break;
                case "SOP": p_pscdado = "colher(es) de sopa"; sDadoR = "colher(es) de sopa"; break;
                case "CHA": p_pscdado = "colher(es) de chá"; sDadoR = "colher(es) de chá"; break;
                case "SUP": p_pscdado = "supositório(s)"; sDadoR = "SUP"; break;
                case "GR": p_pscdado = "grama(s)"; sDadoR = "g"; break;
                case "MG": p_pscdado = "mg"; sDadoR = "mg"; break;
                case "SER": p_pscdado = "seringa(s)"; sDadoR = "SER"; break;
                case "CXA": p_pscdado = "caixa(s)"; sDadoR = "CXA"; break;
                case "VDR": p_pscdado = "vidro(s)"; sDadoR = "VIDRO"; break;
                case "APL": p_pscdado = "aplicação(ões)"; sDadoR = "APLIC"; break;
                case "OVL": p_pscdado = "óvulo(s)"; sDadoR = "óvulo(s)"; break;
                case "ENV": p_pscdado = "envelope(s)"; sDadoR = "ENV"; break;

                //Importados do programa antigo
                case "BLS": p_pscdado = "Bolsa(s)"; sDadoR = "Bolsa(s)"; break;
                case "CPL": p_pscdado = "Cáp. Sublingual(is)"; sDadoR = "Cáp. Sublingual(is)"; break;
                case "CJT": p_pscdado = "Conjunto(s)"; sDadoR = "Conjunto(s)"; break;
                case "CRM": p_pscdado = "Creme(s)"; sDadoR = "Creme(s)"; break;
                case "DSC": p_pscdado = "Disco(s)"; sDadoR = "Disco(s)"; break;
                case "GEL": p_pscdado = "Gel(s)"; sDadoR = "Gel(s)"; break;
                case "PTE": p_pscdado = "Pote(s)"; sDadoR = "POTE"; break;
                case "SOL": p_pscdado = "Solução(ões)"; sDadoR = "SOL"; break;
                case "TUB": p_pscdado = "Tubete(s)"; sDadoR = "Tubete(s)"; break;
                case "POM": p_pscdado = "Pomada(s)"; sDadoR = "POM"; break;
                case "UND": p_pscdado = "Unidade(s)"; sDadoR = "UND"; break;
                case "PCT": p_pscdado = "Pacote(s)"; sDadoR = "Pacote(s)"; break;
                case "ALM": p_pscdado = "Almotolia(s)"; sDadoR = "Almotolia(s)"; break;
                case "NE": p_pscdado = ""; sDadoR = ""; break;
                default:
                    p_pscdado = p_pscdado ?? "";
                    sDadoR = sDadoR ?? "";
                    break;
            }
        }
        /// <summary>
        /// Fixed route names used when the route table has no row. Most entries start with a space,
        /// which ends up after the ", " added by the text builders.
        /// </summary>
        private void ViaCasosEspecificos(ref string p_pscdado, ref string sDadoR)
        {
            switch (p_pscdado)
            {
                case "VN": p_pscdado = "via endovenosa"; sDadoR = "EV"; break;
                case "OR": p_pscdado = " via oral"; sDadoR = " VO"; break;
                case "IM": p_pscdado = " via intramuscular"; sDadoR = " IM"; break;
                case "ID": p_pscdado = " via intradérmica"; sDadoR = " ID"; break;
                case "SC": p_pscdado = " via subcutânea"; sDadoR = " SC"; break;
                case "SL": p_pscdado = " via sublingual"; sDadoR = " SL"; break;
                case "OF": p_pscdado = " via oftálmica"; sDadoR = " OFT"; break;
                case "RT": p_pscdado = " via retal"; sDadoR = " VR"; break;
                case "OT": p_pscdado = " via otológica"; sDadoR = " via otológica"; break;
                case "VG": p_pscdado = " via vaginal"; sDadoR = " via vaginal"; break;
                case "TP": p_pscdado = " via tópica"; sDadoR = " VT"; break;
                case "ART": p_pscdado = " via intra-arterial"; sDadoR = " IA"; break;
                case "INL": p_pscdado = " via inalatória"; sDadoR = " INA"; break;
                case "NAS": p_pscdado = " via nasal"; sDadoR = " NASAL"; break;
                case "TRD": p_pscdado = " via transdermica"; sDadoR = " TD"; break;


                case "SNE": p_pscdado = " sonda nasoentérica"; sDadoR = " sonda nasoentérica"; break;
                case "SNG": p_pscdado = " sonda nasogástrica"; sDadoR = " sonda nasogástrica"; break;
                case "GST": p_pscdado = " via gastrotomia"; sDadoR = " via gastrotomia"; break;
                case "JJS": p_pscdado = " via jejunostomia"; sDadoR = " via jejunostomia"; break;
                case "NE": p_pscdado = ""; sDadoR = ""; break;
                default:
                    p_pscdado = p_pscdado ?? "";
                    sDadoR = sDadoR ?? "";
                    break;
            }
        }

        /// <summary>
        /// Fixed frequency names used when the frequency table has no row. "OBS" and "OB" both map
        /// to "OBS"; the text builders handle those codes before using the result.
        /// </summary>
        private void UsoCasosEspecificos(ref string p_pscdado, ref string sDadoR)
        {
            switch (p_pscdado)
            {
                case "1/1": p_pscdado = "de 1 em 1 hora"; sDadoR = "1/1 H"; break;
                case "2/2": p_pscdado = "de 2 em 2 horas"; sDadoR = "2/2 H"; break;
                case "3/3": p_pscdado = "de 3 em 3 horas"; sDadoR = "3/3 H"; break;
                case "4/4": p_pscdado = "de 4 em 4 horas"; sDadoR = "4/4 H"; break;
                case "6/6": p_pscdado = "de 6 em 6 horas"; sDadoR = "6/6 H"; break;
                case "8/8": p_pscdado = "de 8 em 8 horas"; sDadoR = "8/8 H"; break;
                case "12/": p_pscdado = "de 12 em 12 horas"; sDadoR = "12/12 H"; break;
                case "1VD": p_pscdado = "uma vez por dia"; sDadoR = "1 vez/dia"; break;
                case "2VD": p_pscdado = "duas vezes por dia"; sDadoR = "2 vezes/dia"; break;
                case "3VD": p_pscdado = "três vezes por dia"; sDadoR = "3 vezes/dia"; break;
                case "4VD": p_pscdado = "quatro vezes por dia"; sDadoR = "4 vezes/dia"; break;
                case "2DS": p_pscdado = "de dois em dois dias"; sDadoR = "2/2 dias"; break;
                case "3DS": p_pscdado = "de três em três dias"; sDadoR = "3/3 dias"; break;
                case "4DS": p_pscdado = "de 4 em 4 dias"; sDadoR = "4/4 dias"; break;
                case "7DS": p_pscdado = "de 7 em 7 dias"; sDadoR = "7/7 dias"; break;
                case "15D": p_pscdado = "de 15 em 15 dias"; sDadoR = "15/15 dias"; break;
                case "SN": p_pscdado = "se necessário"; sDadoR = "se necessário"; break;
                case "NMT": p_pscdado = "no momento"; sDadoR = "no momento"; break;
                case "NM": p_pscdado = "no momento"; sDadoR = "no momento"; break;
                case "ACM": p_pscdado = "a critério médico"; sDadoR = "a critério"; break;
                case "CNT": p_pscdado = "contínuo"; sDadoR = "contínuo"; break;
                case "DTR": p_pscdado = "ao deitar"; sDadoR = "ao deitar"; break;
                case "REF": p_pscdado = "às refeições"; sDadoR = "às refeições"; break;
                case "DUC": p_pscdado = "dose única"; sDadoR = "dose única"; break;
                case "OBS": p_pscdado = "OBS"; sDadoR = "OBS"; break;
                case "OB": p_pscdado = "OBS"; sDadoR = "OBS"; break;
                case "NE": p_pscdado = ""; sDadoR = ""; break;
                default:
                    p_pscdado = p_pscdado ?? "";
                    sDadoR = sDadoR ?? "";
                    break;
            }
        }

        /// <summary>
        /// Lists activities whose status is "A" or null and whose type is "E" or "Q" or appears in
        /// Esqs. Base rows are tagged Tipo "1". Extra rows tagged Tipo "2" come from the join with
        /// AdpCids.
        /// </summary>
        public List<DTOAdpResumo> BuscaAdp()
        {
            using var _contexto = _smartDbPscContext.CreateDbContext();
            var main = _contexto.Adps
                .Where(adp =>
                    (adp.AdpStatus == "A" || adp.AdpStatus == null) &&
                    ((adp.AdpTipo == "E" || adp.AdpTipo == "Q")
                        || _contexto.Esqs.Any(e =>
                            e.EsqAdpTipo == adp.AdpTipo &&
                            e.EsqAdpCod == adp.AdpCod))
                )
                .Select(adp => new DTOAdpResumo
                {
                    AdpTipo = adp.AdpTipo,
                    AdpCod = adp.AdpCod,
                    AdpNome = adp.AdpNome,
                    AdpCont = adp.AdpCont,
                    AdpBusCod = adp.AdpBusCod,
                    AdpCidCod = adp.AdpCidCod,
                    AdpAbrev = adp.AdpAbrev,
                    AdpNomeExtendido = adp.AdpNomeExtendido,
                    AdpTipoPsc = adp.AdpTipoPsc,
                    Tipo = "1",
                    AdpIdxN1 = adp.AdpIdxN1
                });
            // One row per linked CID that differs from the activity's own CidCod, or per linked
            // CID when its own is null, with AdpCidCod taken from the link. Tipo "2" keeps these
            // rows apart from base rows in the Union, which removes exact duplicates only.
            var secondary = _contexto.Adps
                .Join(_contexto.AdpCids,
                      adp => new { Tipo = adp.AdpTipo, Cod = adp.AdpCod },
                      b => new { Tipo = b.AdpCAdpTipo, Cod = b.AdpCAdpCod },
                      (adp, b) => new { adp, b })
                .Where(x =>
                    ((x.adp.AdpStatus == "A" || x.adp.AdpStatus == null) &&
                    (x.adp.AdpCidCod != x.b.AdpCCidCod || x.adp.AdpCidCod == null)) &&
                    ((x.adp.AdpStatus == "A" || x.adp.AdpStatus == null) ||
                    (x.adp.AdpStatus == null)) &&
                    ((x.adp.AdpTipo == "E" || x.adp.AdpTipo == "Q")
                    || _contexto.Esqs.Any(e =>
                    e.EsqAdpTipo == x.adp.AdpTipo &&
                    e.EsqAdpCod == x.adp.AdpCod)))
                .Select(x => new DTOAdpResumo
                {
                    AdpTipo = x.adp.AdpTipo,
                    AdpCod = x.adp.AdpCod,
                    AdpNome = x.adp.AdpNome,
                    AdpCont = x.adp.AdpCont,
                    AdpCidCod = x.b.AdpCCidCod,
                    AdpBusCod = x.adp.AdpBusCod,
                    AdpAbrev = x.adp.AdpAbrev,
                    AdpNomeExtendido = x.adp.AdpNomeExtendido,
                    AdpTipoPsc = x.adp.AdpTipoPsc,
                    Tipo = "2",
                    AdpIdxN1 = (short?)x.adp.AdpIdxN1
                })
                .Distinct();

            // Retorna a união das consultas
            return main.Union(secondary).AsNoTracking().ToList();
        }

        /// <summary>
        /// Resolves BLLReceitaMevo from the service provider on each call and returns its initial
        /// request text for the patient and professional.
        /// </summary>
        public string ObterRequestInicialMevo(int pacReg, int psvCod)
        {
            return _serviceProvider.GetRequiredService<BLLReceitaMevo>().ObterDadosNovaReceita(pacReg, psvCod);
        }

        /// <summary>
        /// Delegates the save to BLLReceitaMevo.GravarReceitaExterna and returns its result
        /// unchanged.
        /// </summary>
        public DTOReceitaMevoGravar GravarReceitaMevo(DTOReceitaMevoGravar dtoMevoGravar)
        {
            return _serviceProvider.GetRequiredService<BLLReceitaMevo>().GravarReceitaExterna(dtoMevoGravar);
        }
    }
}
