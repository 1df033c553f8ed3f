/*
 * Finds the signed document record (Cdg) attached to a printable record and prepares the
 * printout's header, detail and footer RTF sections and page layout. VerificaCdg picks a source
 * table from TipoRegistro, reads the record's Cdg series and number, and hands them to
 * obterPdfCdg. That method reads the Cdg row from the RCL database, or from a second database when
 * the row points to one. TratarCamposEspecificos and TratarCampos fill placeholders in the three
 * RTF sections through _rtf, while ObterMargensImpressao copies page size and margins from a Ppl
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smart.Business.Ateservice;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Business.DTO.Impressao;
using Smart.Business.Http;
using Smart.Business.Service;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.Cdg;

namespace Smart.Business.BLL.Ini
{
    public partial class BLLImpressao : BLL
    {
        /// <summary>
        /// Returns the Cdg mapped to a DTOCdg, or null when the source record is missing or has no
        /// positive Cdg series. Every branch overwrites the initial empty DTOCdg, so a caller never
        /// gets that empty instance back.
        /// </summary>
        public DTOCdg VerificaCdg(DTOImpressao impressao)
        {
            using (var context = _smartDbRclContext.CreateDbContext())
            {
                var cdgPdf = new DTOCdg();

                if (impressao.TipoRegistro == "REC")
                {
                    // "REC" records are found by patient, hospitalization and number. The first
                    // match is used if several share the key.
                    Apm apm = context.Apms.Where(x => x.ApmPac == impressao.ApmPac && (int)x.ApmHsp == impressao.ApmHsp && (int)x.ApmNum == impressao.ApmNum).FirstOrDefault();

                 
                    // A lifted comparison is false for null, so a null, zero or negative series
                    // all lead to the null result.
                    if (apm != null && apm.ApmCdgSerie > 0 && apm.ApmCdgSerie != null)
                    {
                        cdgPdf = obterPdfCdg(apm.ApmCdgSerie, apm.ApmCdgNum);
                    }
                    else
                    {
                        cdgPdf = null;
                    }
                }
                else if (impressao.TipoRegistro == "PEX")
                {
                    // "PEX" records are matched by patient and exact date-time.
                    Pex pex = context.Pexs.Where(x => x.PexPac == impressao.PexPac && x.PexDthr == impressao.PexDthr).FirstOrDefault();

                   
                    if (pex != null && pex.PexCdgSerie > 0 && pex.PexCdgSerie != null)
                    {
                        cdgPdf = obterPdfCdg(pex.PexCdgSerie, pex.PexCdgNum);  
                    }
                    else
                    {
                        cdgPdf = null;
                    };

                }
                else
                {
                    // Any TipoRegistro other than "REC" or "PEX", including an empty one, is
                    // looked up here by patient, type code, code and date-time.
                    var rcl = context.Rcls.Where(x => x.RclPac == impressao.RclPac && x.RclTpcod == impressao.RclTpcod && x.RclCod == impressao.RclCod &&  x.RclDthr == impressao.RclDthr).FirstOrDefault();

                    if (rcl != null)
                    {
                        if (rcl.RclCdgSerie > 0 && rcl.RclCdgSerie != null)
                        {
                            cdgPdf = obterPdfCdg(rcl.RclCdgSerie, rcl.RclCdgNum);
                        }
                        else
                        {
                            cdgPdf = null;
                        };
                    }
                    else
                    {
                        cdgPdf = null;
                    }       
                };

                return cdgPdf; 
            }


        }

        /// <summary>
        /// Raises a SmartWarningException when cdgSerie is null, zero or negative, because a lifted
        /// null &gt; 0 is false. The RCL database row decides where the full record is read from.
        /// </summary>
        public DTOCdg obterPdfCdg(int? cdgSerie, int? cdgNum)
        {
            using (var contextRcl = _smartDbRclContext.CreateDbContext())
            {
                if (cdgSerie > 0)
                {
                    Cdg cdgFounded = contextRcl.Cdgs.Where(x => x.CdgSerie == cdgSerie && x.CdgNum == cdgNum).FirstOrDefault();

                    // A positive CdgCaxId means the record is re-read from the database described
                    // by the matching Cax row, using the same series and number.
                    if (cdgFounded.CdgCaxId > 0 && cdgFounded.CdgCaxId != null)
                    {
                        // The connection is built from the Cax row and the current database type,
                        // and the context is disposed when this if block ends.
                        using var context = new SmartDbCaxContext(new ConexaoBanco(contextRcl.Caxes.Where(x => x.CaxId == cdgFounded.CdgCaxId).FirstOrDefault(), _infoBancoService._tipoBanco));

                        return Mapper.Map<Cdg, DTOCdg>(context.Cdg.Where(x => x.CdgSerie == cdgSerie && x.CdgNum == cdgNum).FirstOrDefault());
                    }

                    // Without a positive CdgCaxId, the row already read from the RCL database is
                    // the result.
                    return Mapper.Map<Cdg, DTOCdg>(cdgFounded);
                }
                else
                {
                    throw new SmartWarningException("O laudo especificado ainda não foi assinado");
                }
            }
        }

        /// <summary>
        /// Fills placeholders that depend on the record type, always in the footer, detail and
        /// header sections. A type other than "RCL", "PEX" or "REC" returns the DTO unchanged.
        /// </summary>
        private DTOImpressao TratarCamposEspecificos(DTOImpressao dtoImpressao)
        {
            using (var context = _smartDbRclContext.CreateDbContext())
            {
                // Stays 0 when the patient has no active hospitalization.
                short hospitalizacao = 0;

                if (dtoImpressao.TipoRegistro == "RCL")
                {
                    // Only hospitalizations with status "A" count. If numbers 1 and 3 are active,
                    // the highest, 3, is used.
                    var hpc_internacao = context.Hsps.Where(x => x.HspPac == dtoImpressao.RclPac && x.HspStat == "A").AsNoTracking().ToList();
                    
                    if(hpc_internacao.Count > 0){
                        hospitalizacao = hpc_internacao.Max(x => x.HspNum);
                    }

                    dtoImpressao.regRod = _rtf.CarregaDceRtf(dtoImpressao.regRod, (int)dtoImpressao.RclPac, dtoImpressao.RclTpcod, dtoImpressao.RclCod, dtoImpressao.RclDthr.Value, hospitalizacao);
                    dtoImpressao.regDetail = _rtf.CarregaDceRtf(dtoImpressao.regDetail, (int)dtoImpressao.RclPac, dtoImpressao.RclTpcod, dtoImpressao.RclCod, dtoImpressao.RclDthr.Value, hospitalizacao);
                    dtoImpressao.regCab = _rtf.CarregaDceRtf(dtoImpressao.regCab, (int)dtoImpressao.RclPac, dtoImpressao.RclTpcod, dtoImpressao.RclCod, dtoImpressao.RclDthr.Value, hospitalizacao);
                };


                if (dtoImpressao.TipoRegistro == "PEX")
                {
                    // The exam's hospitalization number is nullable. When no Pex row matches,
                    // GetValueOrDefault later passes 0.
                    var hospitalizacaoPex = context.Pexs.Where(x => x.PexDthr == dtoImpressao.PexDthr && x.PexPac == dtoImpressao.PexPac)?.FirstOrDefault()?.PexHsp;
                    // Exam-specific data is loaded into each section before the shared
                    // CarregaDceRtf pass, which gets empty type and code values.
                    dtoImpressao.regRod = _rtf.CarregaDadosPexRtf(dtoImpressao.regRod, dtoImpressao.PexPac.Value, (DateTime)dtoImpressao.PexDthr);
                    dtoImpressao.regDetail = _rtf.CarregaDadosPexRtf(dtoImpressao.regDetail, dtoImpressao.PexPac.Value, (DateTime)dtoImpressao.PexDthr);
                    dtoImpressao.regCab = _rtf.CarregaDadosPexRtf(dtoImpressao.regCab, dtoImpressao.PexPac.Value, (DateTime)dtoImpressao.PexDthr);

                    dtoImpressao.regRod = _rtf.CarregaDceRtf(dtoImpressao.regRod, dtoImpressao.PexPac.Value, "", "", dtoImpressao.PexDthr, hospitalizacaoPex.GetValueOrDefault());
                    dtoImpressao.regDetail = _rtf.CarregaDceRtf(dtoImpressao.regDetail, dtoImpressao.PexPac.Value, "", "", dtoImpressao.PexDthr, hospitalizacaoPex.GetValueOrDefault());
                    dtoImpressao.regCab = _rtf.CarregaDceRtf(dtoImpressao.regCab, dtoImpressao.PexPac.Value, "", "", dtoImpressao.PexDthr, hospitalizacaoPex.GetValueOrDefault());
                }

                if (dtoImpressao.TipoRegistro == "REC")
                {

                    // The "REC" sections first get data keyed by patient, hospitalization and
                    // number, then the shared CarregaDceRtf pass with ApmHsp as the
                    // hospitalization.
                    dtoImpressao.regRod = _rtf.CarregaDadosPscRtf(dtoImpressao.regRod, dtoImpressao.ApmPac.Value, dtoImpressao.ApmHsp.Value, dtoImpressao.ApmNum.Value);
                    dtoImpressao.regDetail = _rtf.CarregaDadosPscRtf(dtoImpressao.regDetail, dtoImpressao.ApmPac.Value, dtoImpressao.ApmHsp.Value, dtoImpressao.ApmNum.Value);
                    dtoImpressao.regCab = _rtf.CarregaDadosPscRtf(dtoImpressao.regCab, dtoImpressao.ApmPac.Value, dtoImpressao.ApmHsp.Value, dtoImpressao.ApmNum.Value);

                    dtoImpressao.regRod = _rtf.CarregaDceRtf(dtoImpressao.regRod, dtoImpressao.ApmPac.Value, "", "", dtoImpressao.ApmDthr, dtoImpressao.ApmHsp.Value);
                    dtoImpressao.regDetail = _rtf.CarregaDceRtf(dtoImpressao.regDetail, dtoImpressao.ApmPac.Value, "", "", dtoImpressao.ApmDthr, dtoImpressao.ApmHsp.Value);
                    dtoImpressao.regCab = _rtf.CarregaDceRtf(dtoImpressao.regCab, dtoImpressao.ApmPac.Value, "", "", dtoImpressao.ApmDthr, dtoImpressao.ApmHsp.Value);

                }
            }

                // The same instance that was passed in is returned, with its sections replaced.
                return dtoImpressao;
        }

        /// <summary>
        /// Applies three fills to each of the header, footer and detail sections, in the same
        /// order: generic data, then patient pacReg, then provider data. The provider fill uses the
        /// current user from claim and the _sign, _hash and _chaveQrCode fields.
        /// </summary>
        private DTOImpressao TratarCampos(int pacReg, DTOImpressao dtoImpressao)
        {

            dtoImpressao.regCab = _rtf.CarregaDadosGenericosNoRtf(dtoImpressao.regCab);
            dtoImpressao.regCab = _rtf.CarregaDadosPacienteNoRtf(dtoImpressao.regCab, pacReg);
            dtoImpressao.regCab = _rtf.CarregaDadosPrestadorNoRtf(dtoImpressao.regCab, claim.Usuario, pacReg,_sign,_hash,_chaveQrCode);

            dtoImpressao.regRod = _rtf.CarregaDadosGenericosNoRtf(dtoImpressao.regRod);
            dtoImpressao.regRod = _rtf.CarregaDadosPacienteNoRtf(dtoImpressao.regRod, pacReg);
            dtoImpressao.regRod = _rtf.CarregaDadosPrestadorNoRtf(dtoImpressao.regRod, claim.Usuario, pacReg, _sign, _hash, _chaveQrCode);

            dtoImpressao.regDetail = _rtf.CarregaDadosGenericosNoRtf(dtoImpressao.regDetail);
            dtoImpressao.regDetail = _rtf.CarregaDadosPacienteNoRtf(dtoImpressao.regDetail, pacReg);
            dtoImpressao.regDetail = _rtf.CarregaDadosPrestadorNoRtf(dtoImpressao.regDetail, claim.Usuario, pacReg, _sign, _hash, _chaveQrCode);
            return dtoImpressao;
        }

        /// <summary>
        /// Uses the main SmartDbContext, not the RCL context. When PplId is null or no Ppl row
        /// matches, the DTO comes back with its size and margin fields untouched.
        /// </summary>
        private DTOImpressao ObterMargensImpressao (DTOImpressao dtoImpressao)
        {
            using (var context = _dbFactory.CreateDbContext<SmartDbContext>())
            {
                if(!dtoImpressao.PplId.HasValue)
                    return dtoImpressao;

                Ppl ppl = context.Ppls.Where(x => x.PplId == dtoImpressao.PplId).FirstOrDefault();
                if (ppl != null)
                {
                    // Copies height, width and the top, left, right and bottom margins.
                    dtoImpressao.PplAltura = ppl.PplAltura;
                    dtoImpressao.PplLargura = ppl.PplLargura;
                    dtoImpressao.PplMSup = ppl.PplMSup;
                    dtoImpressao.PplMEsq = ppl.PplMEsq;
                    dtoImpressao.PplMDir = ppl.PplMDir;
                    dtoImpressao.PplMInf = ppl.PplMInf;
                }

                return dtoImpressao;
            }
        }
    }
}
