/*
 * Saves a patient's clinical record, updating the row that matches the patient, type code, code
 * and date/time, or inserting a new one. On both paths, incoming SFDT document text is converted
 * to RTF and CarregaRcdsRft derives the detail rows. The record text is then either the RTF itself
 * or text built from those rows, depending on the Smk entry's SmkLd. The final saves on both paths
 * are wrapped by _auditoria.IniciaQuery and RealizaAuditoria. On insert, the code may also create
 * a service order through BLLOs and link it back, and may call NovoRDA when an ini flag allows it.
 */
using Newtonsoft.Json;
using Smart.Business.DTO.RCL;
using Smart.Business.Extensao;
using System.Runtime.CompilerServices;
using Syncfusion.EJ2.DocumentEditor;
using Syncfusion.ExcelToPdfConverter;
using Syncfusion.XlsIORenderer;
using Syncfusion.XlsIO;
using System.Text.Json;
using Syncfusion.DocIORenderer;
using Syncfusion.DocIO;
using System.Xml.XPath;
using Syncfusion.DocIO.DLS;
using Syncfusion.Compression.Zip;
using Microsoft.Extensions.Logging.Abstractions;
using System.Xml.Serialization;
using Syncfusion.OfficeChartToImageConverter;
using Syncfusion.Office;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.OrdemDeServico;
using Smart.Business.DTO.OrdemDeServico;
using Smart.Business.BLL.Gravacao;
using static Smart.Business.BLL.RegistroClinico.BLLRegistroClinico;

namespace Smart.Business.BLL.RegistroClinico;

public partial class BLLRegistroClinico : BLL
{
    /// <summary>
    /// Returns the same DTO it received; when RtfText was supplied, that field holds the converted
    /// RTF on return, not the original SFDT.
    /// </summary>
    public async Task<DTORegistroClinico> Gravar(DTORegistroClinico rcl)
    {
        // Quantity written on the single service-order item created further down.
        int QtdSmm = 1;

        // One context serves every query and save in the method and is disposed when it returns.
        using (var context = _smartDbRclContext.CreateDbContext())
        {
            // A patient code of 0 is rejected before any database access.
            if (rcl.RclPac == 0)
                throw new SmartWarningException("Paciente não identificado.[PAC01]");

            // The match includes RclDthr, so the same patient and exam at a different timestamp
            // falls into the insert branch.
            Smart.Database.Models.Rcl registroExistente = await context.Rcls.Where(x => x.RclPac == rcl.RclPac && x.RclTpcod == rcl.RclTpcod && x.RclCod == rcl.RclCod && x.RclDthr == rcl.RclDthr)!.FirstOrDefaultAsync()!;

            if (registroExistente is not null)
            {
                // Looked up from the stored record's code and type; its SmkLd decides how RclTxt
                // is rebuilt.
                Smart.Database.Models.Smk smk = await context.Smks.Where(s => s.SmkCod == registroExistente.RclCod && s.SmkTipo == registroExistente.RclTpcod).FirstOrDefaultAsync();

                if (!string.IsNullOrEmpty(rcl.RtfText))
                {
                    context.Attach(registroExistente);

                    // Keeps the SFDT source, because rcl.RtfText is overwritten with RTF on the
                    // next lines.
                    var RtfTextOld = rcl.RtfText;
                    registroExistente.RclBloqueio = rcl.RclBloqueio;

                    rcl.RtfText = _syncFusion.ConvertSfdtToRtf(RtfTextOld!);
                    // Must run after the conversion, since the detail rows are derived from the
                    // RTF now in rcl.
                    var rcd = CarregaRcdsRft(rcl);

                    // For SmkLd "03" the whole RTF becomes the record text; otherwise the text is
                    // assembled from the detail rows.
                    if (smk.SmkLd == "03")
                        registroExistente.RclTxt = rcl.RtfText;
                    else
                        registroExistente.RclTxt = CarregaTextoRclTxt(rcd);

                    registroExistente.RclLaudoRtf = rcl.RtfText;

                    await context.SaveChangesAsync();

                    foreach(var item in rcd)
                    {
                        // Each detail row is matched on its six key fields: an existing row
                        // receives the new values, a missing one is added, and each change is
                        // saved before the next item.
                        var rcdExistente = await context.Rcds.Where(r => r.RcdRclPac == item.RcdRclPac && r.RcdRclTpcod == item.RcdRclTpcod && r.RcdRclCod == item.RcdRclCod && r.RcdRclDthr == item.RcdRclDthr && r.RcdDscCod == item.RcdDscCod && r.RcdAtrNum == item.RcdAtrNum).FirstOrDefaultAsync();

                        if(rcdExistente is not null) {
                            context.Entry(rcdExistente).CurrentValues.SetValues(item);
                        }
                        else
                        {
                            context.Add(item);
                        }
                        
                        await context.SaveChangesAsync();
                    }
                }

                // Status and RclHsp are only overwritten when a status is supplied; an empty
                // status leaves both unchanged.
                if (!string.IsNullOrEmpty(rcl.RclStat))
                {
                    registroExistente.RclStat = rcl.RclStat;
                    registroExistente.RclHsp = rcl.RclHsp;
                }

                // Only this final save is audited; the saves above run before the audit query is
                // started.
                _auditoria.IniciaQuery();
                await context.SaveChangesAsync();
                _auditoria.RealizaAuditoria();

                return rcl;
            }
            else
            {
                // Uses the unit's local time, so a record dated even a moment ahead of it is
                // refused.
                if (rcl.RclDthr > _fusoHorario.ObterHoraUnidade())
                    throw new SmartWarningException("A Data/Hora do Registro clínico não pode ser superior que a atual");

                Smart.Database.Models.Smk smk = await context.Smks.Where(s => s.SmkCod == rcl.RclCod && s.SmkTipo == rcl.RclTpcod)!.FirstOrDefaultAsync()!;

                string? RtfText;
                string? TextoRcl = null;
                List<Smart.Database.Models.Rcd> rcd = new();
                if (!string.IsNullOrEmpty(rcl.RtfText))
                {
                    RtfText = rcl.RtfText;

                    rcl.RtfText = _syncFusion.ConvertSfdtToRtf(RtfText!);
                    rcd = CarregaRcdsRft(rcl);

                    // Unlike the update path, an empty detail list falls back to storing the RTF
                    // as the record text.
                    if (smk.SmkLd == "03")
                        TextoRcl = rcl.RtfText;
                    else if (rcd.Count > 0)
                        TextoRcl = CarregaTextoRclTxt(rcd);
                    else
                        TextoRcl = rcl.RtfText;

                    rcl.RclLaudoRtf = rcl.RtfText;
                }

                // Finds the professional linked to the logged-in user through Usr.UsrPsv; with no
                // match, RclMed is set to 0 below.
                var psv = await (from u in context.Usrs
                                join p in context.Psvs on u.UsrPsv equals p.PsvCod
                                where
                                    u.UsrLogin == claim.Usuario
                                select p)!.FirstOrDefaultAsync()!;

                // The same instant stamps RclDthrReg and, when one is generated, the service
                // order's date.
                DateTime HoraUnidade = _fusoHorario.ObterHoraUnidade();

                Smart.Database.Models.Rcl NovoRcl = new()
                {
                    RclDthr = rcl.RclDthr,
                    RclTpcod = smk.SmkTipo,
                    RclCod = smk.SmkCod,
                    RclPac = rcl.RclPac,
                    RclLaudoRtf = rcl.RtfText,
                    RclTxt = TextoRcl,
                    RclMed = psv == null ? 0 : psv.PsvCod,
                    RclEnviadoCspar = "N",
                    RclIndComplexidade = "N",
                    RclCcihIndCultura = "N",
                    RclStat = rcl.RclStat,
                    RclObsAmostra = rcl.RclObsAmostra,
                    RclBloqueio = rcl.RclBloqueio,
                    RclHsp = rcl.RclHsp,
                    RclDthrReg = HoraUnidade
                };

                // For status "L" with a hospitalization number, the record is linked to that
                // patient's existing order for the stay; AsNoTracking is used because the order is
                // only read.
                if(rcl.RclHsp > 0 && rcl.RclStat == "L")
                {
                    var osm = await context.Osms.AsNoTracking().Where(x => x.OsmPac == rcl.RclPac && x.OsmHspNum == (int?)rcl.RclHsp).FirstOrDefaultAsync();
                    if(osm is not null)
                    {
                        NovoRcl.RclOsmSerie = osm.OsmSerie;
                        NovoRcl.RclOsm = osm.OsmNum;
                    }
                }
                
                _auditoria.IniciaQuery();

                // Record and detail rows are inserted in a single save.
                context.Rcls.Add(NovoRcl);
                context.Rcds.AddRange(rcd);

                await context.SaveChangesAsync();

                _auditoria.RealizaAuditoria();

                // When this runs, the order fields set above are replaced by the newly created
                // order.
                if (smk.SmkIndGeraOsRcl is not null && smk.SmkIndGeraOsRcl == "S")
                {
                    var pac = await context.Pacs.Where(p => p.PacReg == NovoRcl.RclPac)!.FirstOrDefaultAsync()!;

                    BLLOs os = _serviceProvider.GetRequiredService<BLLOs>();

                    // The price table's unit fields are set to the user's sector before the
                    // contract price is queried.
                    var bllTabelaPreco = _serviceProvider.GetRequiredService<Smart.Business.BLL.BLLTabelaDePrecoSest.BLLTabelaDePreco>();

                    bllTabelaPreco.strStrCodUnidade = claim.Setor!;
                    bllTabelaPreco.strCodUnidade = claim.Setor!;

                    var ordemDeServico = new DTONovaOs
                    {
                        OsmPac = NovoRcl.RclPac,
                        OsmDthr = HoraUnidade,
                        OsmMreq = NovoRcl.RclMed,
                        OsmAtend = "ASS",
                        OsmStr = claim.Setor!,
                        OsmCnv = pac.PacCnv,
                        OsmHspNum = rcl.RclHsp
                    };

                    // The order carries exactly one item, numbered 1, priced at the contract's
                    // default value for this patient and exam.
                    var itensNovaOs = new DTONovaSmm
                    {
                        SmmTpcod = NovoRcl.RclTpcod,
                        SmmCod = NovoRcl.RclCod,
                        SmmNum = 1,
                        SmmQt = QtdSmm,
                        SmmExec = "A",
                        SmmSfat = "A",
                        SmmStr = claim.Setor!,
                        SmmRep = claim.Usuario!,
                        SmmVlr = (float?)bllTabelaPreco.ObterValorPadraoContrato(NovoRcl.RclPac, NovoRcl.RclTpcod, NovoRcl.RclCod).valor,
                        SmmMed = NovoRcl.RclMed
                    };

                    ordemDeServico.itens = new List<DTONovaSmm>()
                    {
                        itensNovaOs
                    };

                    var ordemGravada = await os.Gravar(ordemDeServico);

                    // NovoRcl stays tracked after the insert, so the next SaveChanges writes these
                    // links as an update.
                    NovoRcl.RclOsm = ordemGravada.OsmNum;
                    NovoRcl.RclOsmSerie = ordemGravada.OsmSerie;
                    NovoRcl.RclSmm = ordemGravada.itens[0].SmmNum;

                    _auditoria.IniciaQuery();

                    await context.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();
                }

                // The setting defaults to "N"; NovoRDA runs only when it is "S" and a
                // transcription id is present.
                if (_ini.GetIni("WEB", "HAB_DCA", "N") == "S" && !rcl.RdaTranscrId!.IsNullOrEmpty())
                {
                    NovoRDA(rcl);
                }

                return rcl;
            }
        }
    }
}
