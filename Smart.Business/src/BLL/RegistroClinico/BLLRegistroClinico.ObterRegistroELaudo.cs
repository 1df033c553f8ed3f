/*
 * Reads clinical records (Rcl) and their exam definitions (Smk) through short-lived contexts from
 * _smartDbRclContext, and turns them into DTOs for display, report generation and new-record
 * setup. Queries join each Rcl to its Smk by matching both code and type, then apply only the
 * filters the caller filled in. Report-related helpers load text templates (Ldf) or earlier record
 * text, either for an exact record key or for the patient's latest usable record. Signed-document
 * lookup can move to a second database described by a Cax row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Azure.Core;
using HtmlAgilityPack;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.Descritores;
using Smart.Business.BLL.Laudos;
using Smart.Business.DTO.Cdg;
using Smart.Business.DTO.Descritor;
using Smart.Business.DTO.RCL;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.BLL.RegistroClinico
{
    public partial class BLLRegistroClinico : BLL
    {
        #region Propriedades

        public List<DTORegistroClinico> ObterRegistroClinico(DTORegistroClinico rcl)
        {
            using var ctx = _smartDbRclContext.CreateDbContext();
            var smks = ctx.Smks;
            // The join key is the code, but the Where also requires the type to match, so a code
            // shared by two exam types yields only the row of the record's own type.
            var s = ctx.Rcls.Join(smks, registro => registro.RclCod, smk => smk.SmkCod, (registro, smk) => new { registro, smk }).Where(x => x.registro.RclTpcod == x.smk.SmkTipo);
            var tesTeste = s.Select(x => new
            {
                x.registro,
                x.smk,
            });
            // Each filter is added only when its criterion is set, so null or zero means "no
            // restriction" and an empty DTO returns every joined record.
            if (rcl.RclPac > 0)
            {
                tesTeste = tesTeste.Where(r => r.registro.RclPac == rcl.RclPac);
            }
            if (rcl.RclOsmSerie != null && rcl.RclOsmSerie > 0)
            {
                tesTeste = tesTeste.Where(r => r.registro.RclOsmSerie == rcl.RclOsmSerie);
            }
            if (rcl.RclOsm != null && rcl.RclOsm > 0)
            {
                tesTeste = tesTeste.Where(r => r.registro.RclOsm == rcl.RclOsm);
            }
            if (rcl.RclSmm != null && rcl.RclSmm > 0)
            {
                tesTeste = tesTeste.Where(r => r.registro.RclSmm == rcl.RclSmm);
            }
            if (rcl.RclTpcod != null)
            {
                tesTeste = tesTeste.Where(r => r.registro.RclTpcod == rcl.RclTpcod);
            }
            if (rcl.RclCod != null)
            {
                tesTeste = tesTeste.Where(r => r.registro.RclCod == rcl.RclCod);
            }
            // DateTime.MinValue marks an unset date, so the timestamp is filtered only when the
            // caller supplied one.
            if (rcl.RclDthr != DateTime.MinValue)
            {
                tesTeste = tesTeste.Where(r => r.registro.RclDthr == rcl.RclDthr);
            }

            // The database is queried once here; the filters above only compose the query.
            var teste = tesTeste.ToList();
            var DTOs = new List<DTORegistroClinico>();
            foreach (var registro in teste)
            {
                var teste22 = Mapper.Map<Rcl, DTORegistroClinico>(registro.registro);
                // SmkLd is not part of Rcl, so it is copied from the joined Smk row after mapping.
                teste22.SmkLd = registro.smk.SmkLd;
                DTOs.Add(teste22);
            }
            return DTOs;
        }
        public List<DTORegistroClinico> ObterLaudoRegistroClinico(List<DTORegistroClinico> registros)
        {
            using var ctx = _smartDbRclContext.CreateDbContext();
            var regs = new List<DTORegistroClinico>();
            foreach (var item in registros)
            {
                // Each input record is looked up again by patient, code, type and exact timestamp,
                // so one query runs per list item.
                var s = ctx.Rcls.Join(ctx.Smks, _rcl => _rcl.RclCod, smk => smk.SmkCod, (_rcl, smk) => new { _rcl, smk }).Where(x => x.smk.SmkTipo == x._rcl.RclTpcod && x._rcl.RclDthr == item.RclDthr && x._rcl.RclPac == item.RclPac && x._rcl.RclCod == item.RclCod && x._rcl.RclTpcod == item.RclTpcod);
                var reg = Mapper.Map<Rcl, DTORegistroClinico>(s.Select(x => new { x._rcl, x.smk }).FirstOrDefault()._rcl);

                BLLLaudo _bllLaudo = _serviceProvider.GetRequiredService<BLLLaudo>();
                // The laudo is handed over by ref, so whatever instance TrataLaudoProntuario
                // leaves in reg is the one added to the result.
                _bllLaudo.TrataLaudoProntuario(ref reg);
                regs.Add(reg);
            }
            return regs;
        }


        public DTOCdg obterPdfCdg(DTOCdg dtoCdgPk)
        {
            using var ctx = _smartDbRclContext.CreateDbContext();

            // A positive CdgSerie is treated as proof of a signed document; any other value falls
            // through to the warning at the end.
            if (dtoCdgPk.CdgSerie > 0)
            {
                var cdgAux = ctx.Cdgs.Where(x => x.CdgSerie == dtoCdgPk.CdgSerie && x.CdgNum == dtoCdgPk.CdgNum).FirstOrDefault();
                // A positive CdgCaxId means the full row lives in another database. The Cax row
                // supplies its connection, the row is read there with the same serie and number,
                // and the local row is mapped otherwise.
                if (cdgAux.CdgCaxId > 0)
                {
                    var caxAux = ctx.Caxes.Where(x => x.CaxId == cdgAux.CdgCaxId).FirstOrDefault();
                    var ctxCax = new SmartDbCaxContext(new ConexaoBanco(caxAux), _infoBancoService._tipoBanco);
                    return Mapper.Map<Cdg, DTOCdg>(ctxCax.Cdg.Where(x => x.CdgSerie == dtoCdgPk.CdgSerie && x.CdgNum == dtoCdgPk.CdgNum).FirstOrDefault());
                }
                else
                {
                    return Mapper.Map<Cdg, DTOCdg>(cdgAux);
                }
            }
            throw new SmartWarningException("O laudo especificado ainda n\u00e3o foi assinado");
        }
        public DTORegistroClinico ObterDadosParaNovoRegistro(int pacReg, string smkCod, string smkTipo, short? hspNum)
        {
            using var ctx = _smartDbRclContext.CreateDbContext();
            // The age check runs before anything is loaded, and any non-empty message stops
            // creation with a warning.
            var msgErroIdade = VerificaIdadeExame(pacReg, smkCod, smkTipo, hspNum, "");
            if (!string.IsNullOrEmpty(msgErroIdade))
            {
                throw new SmartWarningException(msgErroIdade);
            }
            var bllDescritor = _serviceProvider.GetRequiredService<BLLDescritor>();
            var ldf = ctx.Ldfs.Where(x => x.LdfSmk == smkCod).FirstOrDefault();
            var smk = ctx.Smks.Where(s => s.SmkCod == smkCod && s.SmkTipo == smkTipo).FirstOrDefault();
            var dtorcls = new DTORegistroClinico();
            if (ldf != null)
            {
                // The template is filled with patient data and generic data while still in RTF,
                // and only then converted to the Syncfusion format stored in SfdtText. Without a
                // template, SfdtText is left unset.
                ldf.LdfTxt = _rtf.CarregaDadosPacienteNoRtf(ldf.LdfTxt, pacReg);
                ldf.LdfTxt = _rtf.CarregaDadosGenericosNoRtf(ldf.LdfTxt);
                ldf.LdfTxt = _syncFusion.ConverteRtfPbToSyncfusion(ldf.LdfTxt);

                dtorcls.SfdtText = ldf.LdfTxt;
            }

            dtorcls.SmkLd = smk.SmkLd;
            dtorcls.RclTpcod = smk.SmkTipo;
            dtorcls.RclCod = smkCod;
            dtorcls.RclPac = pacReg;
            dtorcls.RclIndSigiloso = smk.SmkIndSigiloso;
            // Descriptor attributes come from BLLDescritor for the same code and type as the Smk
            // row.
            dtorcls.atrs = bllDescritor.ObterAtributosRcl(smkCod, smkTipo);


            return dtorcls;

        }

        public string GetNewRclLdDiversos(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            using var ctx = _smartDbRclContext.CreateDbContext();

            var atrLaudo = new List<DTOAtributosDescritor>();

            var ldf = ctx.Ldfs.Where(x => x.LdfSmk == rclCod).FirstOrDefault();
            if (ldf != null)
            {
                var btnPos = Descritor.SplitAtr("03", ldf.LdfTxt, false);

                var vdfSmk = GetValoresVdf(rclPac, rclTpCod, rclCod);

            }

            return "";
        }
        private List<DTOAtributosDescritor> GetValoresVdf(int rclPac, string rclTpCod, string rclCod)
        {
            using var ctx = _smartDbRclContext.CreateDbContext();

            // A lista de resposta deste método
            var str = new List<DTOAtributosDescritor>();

            // Only the patient's first Vdf row is read. Without one, the result is empty.
            var vdf = ctx.Vdfs.Where(x => x.VdfPacReg == rclPac).FirstOrDefault();

            var dics = ctx.Dics.Where(x => x.DicTpsmk == rclTpCod && x.DicSmk == rclCod).ToList();

            if (vdf != null)
            {
                // lista com todos os dsc_cod daquele exame
                var btn = Descritor.SplitAtr("03", vdf.VdfTxt, true);
                // The outer loop follows the dictionary order, so results are ordered by Dic
                // entries. An attribute is added once for each Dic entry with the same dsc_cod, so
                // duplicate Dic rows duplicate it.
                for (int i = 0; i < dics.Count; i++)
                {
                    for (int j = 0; j < btn.Count; j++)
                    {
                        if (btn[j].dsc_cod == dics[i].DicDsc)
                        {
                            str.Add(btn[j]);

                        }
                    }

                }
            }
            return str;
        }


        public string GetRclTxtLaudoFormulario(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            using var ctx = _smartDbRclContext.CreateDbContext();

            var atrLaudo = new List<DTOAtributosDescritor>();
            // Fetches the single record identified by the full key and returns its text, or ""
            // when the record or its text is missing.
            var rclAux = ctx.Rcls.Where(x => x.RclPac == rclPac && x.RclTpcod == rclTpCod && x.RclCod == rclCod && x.RclDthr == rclDthr).FirstOrDefault();

            if (rclAux != null)
            {
                return rclAux.RclTxt != null ? rclAux.RclTxt : "";
            }
            return "";
        }

        public string GetRclTxtLaudoFormularioUltimo(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            using var ctx = _smartDbRclContext.CreateDbContext();

            var txt = string.Empty;
            var atrLaudo = new List<DTOAtributosDescritor>();


            // Takes the patient's newest record for this exam with non-null text, skipping
            // statuses C, R, N and P. rclDthr is not used here, only in the fallback below.
            var rclAux = ctx.Rcls.Where(x => x.RclPac == rclPac && x.RclStat != "C" && x.RclStat != "R" && x.RclStat != "N" && x.RclStat != "P" && x.RclTpcod == rclTpCod && x.RclCod == rclCod && x.RclTxt != null).OrderByDescending(x => x.RclDthr).FirstOrDefault();

            // Example: if the newest eligible record has empty text, the method continues. With
            // rclDthr equal to MinValue it returns "". With a real date it returns the text of the
            // exact record at that date.
            if (rclAux != null && !rclAux.RclTxt.IsNullOrEmpty())
            {
                return rclAux.RclTxt;

            }
            else if (rclDthr == DateTime.MinValue)
            {
                return "";

            }
            return GetRclTxtLaudoFormulario(rclPac, rclTpCod, rclCod, rclDthr);
        }

        #endregion Metodos
    }
}
