/*
 * Builds a printable quote as a PDF by filling an HTML template with data about the quote, its
 * patient, agreement, user, company and requesting professional, all read through one short-lived
 * database context. The html string is rewritten in place step by step. The item-row block is cut
 * out as a template, repeated once per quote item, and swapped back in only at the end. The
 * subtotal and the discounted total are computed along the way. The discount-detail block is
 * either filled or removed depending on the discount and its reason. The finished HTML goes to the
 * Syncfusion converter, and its result is returned tagged "ORP".
 */
using System.Drawing.Printing;
using System.Net;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.AssinaturaDigital;
using Smart.Business.BLL.Email;
using Smart.Business.BLL.Integracao.laudoExterno;
using Smart.Business.BLL.MSGEmpresa;
using Smart.Business.BLL.Paciente;
using Smart.Business.BLL.RegistroClinico;
using Smart.Business.Controllers.Impressao;
using Smart.Business.DTO.AssinaturaDigital;
using Smart.Business.DTO.Certificado;
using Smart.Business.DTO.Convenio;
using Smart.Business.DTO.Emp;
using Smart.Business.DTO.Email;
using Smart.Business.DTO.Impressao;
using Smart.Business.DTO.MSGEmpresa;
using Smart.Business.DTO.Orc;
using Smart.Business.DTO.Paciente;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.DTO.Smk;
using Smart.Business.DTO.Urp;
using Smart.Business.Extensao;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Database.Models.Tiss;
using Smart.Database.Models.Util;
using ZXing.Windows.Compatibility;
using MPdfPage = Syncfusion.Pdf.PdfPage;
using PdfBrush=Syncfusion.Pdf.Graphics.PdfBrush;
using SPdfColor = System.Drawing.Color;
using SPdfDocument = Syncfusion.Pdf.PdfDocument;

namespace Smart.Business.BLL.Ini
{
    public partial class BLLImpressao : BLL
    {
        private DTOImpressaoResponse ImprimirOrcamento(DTOImpressao dtoImpressao)
        {
            // The context is disposed when the method returns, so every query result must be
            // materialized before then, as the ToList and FirstOrDefault calls do.
            using var _contextOrp = _smartDbOrpContext.CreateDbContext();
            var bllRecepcao = _serviceProvider.GetRequiredService<Recepcao.BLLRecepcao>();
            // The unit found from the requested StrCod decides which company's phone is printed,
            // not the quote's own company fields.
            Str Unidade = bllRecepcao.BuscarUnidadeSetor(dtoImpressao.StrCod);

            // Only a missing quote raises a readable error. A missing patient or professional
            // leaves their fields blank; the other lookups below can return null, and the
            // dereferences that follow would then throw.
            Orp orp = _contextOrp.Orps.Where(x => x.OrpNum == dtoImpressao.orpNum).FirstOrDefault()
            ?? throw new SmartErrorException("Orçamento especificado não foi encontrado");

            var pac = _contextOrp.Pacs.Where(x => x.PacReg == orp.OrpPacReg).FirstOrDefault();
            var cnv = _contextOrp.Cnvs.Where(x => x.CnvCod == orp.OrpCnvCod).FirstOrDefault();
            var usr = _contextOrp.Usrs.Where(x => x.UsrLogin == orp.OrpUsrLogin).FirstOrDefault();
            var emp = _contextOrp.Emps.Where(x => x.EmpCod == Unidade.StrEmpCod).FirstOrDefault();
            var psv = _contextOrp.Psvs.Where(x => x.PsvCod == orp.OrpPsvSolic).FirstOrDefault();

            // Unit-local time is used both for the age calculation and for the printed timestamp.
            DateTime dateTime = _fusoHorario.ObterHoraUnidade();


            // Only years are subtracted, so a patient whose birthday falls later in the current
            // year is shown one year older.
            string idade = pac?.PacNasc != null ? (dateTime.Year - pac.PacNasc.Value.Year).ToString() : "";

            string sexo = "";
            string html = OrcamentoHtml;
            if (pac?.PacSexo == "F") sexo = "Feminino";
            if (pac?.PacSexo == "M") sexo = "Masculino";
            html = html.Replace("{{pac.pac_nome}}", WebUtility.HtmlEncode(pac?.PacNome));
            html = html.Replace("{{pac.pac_Reg}}", pac?.PacReg.ToString());
            html = html.Replace("{{pac.pac_sexo}}", sexo);
            html = html.Replace("{{pac.pac_nasc}}", pac?.PacNasc?.ToString("dd/MM/yyyy"));
            html = html.Replace("{{cnv.cnv_nome}}", WebUtility.HtmlEncode(cnv.CnvNome));
            html = html.Replace("{{usr.usr_nome}}", WebUtility.HtmlEncode(usr.UsrNome));
            html = html.Replace("{{orp.orp_dthr}}", orp.OrpDthr.ToString());
            html = html.Replace("{{emp.emp_fone}}", WebUtility.HtmlEncode(emp.EmpFone));
            html = html.Replace("{{orp.orp_num}}", orp.OrpNum.ToString());
            html = html.Replace("{{psv.psv_trat}}", WebUtility.HtmlEncode(psv?.PsvTrat));
            html = html.Replace("{{psv.psv_nome}}", WebUtility.HtmlEncode(psv?.PsvNome));
            html = html.Replace("{{dthr_impressao}}", dateTime.ToString());
            html = html.Replace("{{pac_idade}}", idade.ToString());


            // Items are matched to their procedures by both code and type; AsNoTracking fits
            // because the rows are only read.
            var smks = _contextOrp.Iops.Join(_contextOrp.Smks, iop => new { Cod = iop.IopSmkCod, Tipo = iop.IopSmkTipo }, smk => new { Cod = smk.SmkCod, Tipo = smk.SmkTipo }, (iop, smk) => new { iop, smk }).Where(h => h.iop.IopOrpNum == dtoImpressao.orpNum)
                .Select(smk => new { smk.iop, smk.smk })
                .AsNoTracking()
            .ToList();



            string itemStart = "<!-- BEGIN:ITEM_ROW -->";
            string itemEnd = "<!-- END:ITEM_ROW -->";

            // The template must contain both markers with BEGIN before END; the offsets are taken
            // from the already partly filled html.
            int start = html.IndexOf(itemStart) + itemStart.Length;
            int end = html.IndexOf(itemEnd);

            // The inner row markup is kept apart here, so its placeholders are filled per item
            // instead of in html.
            string itemTemplate = html.Substring(start, end - start).Trim();

            StringBuilder itens = new();

            decimal subtotal = 0;

            foreach (var item in smks)
            {
                // The row shows the unit value, not value times quantity.
                string linha = itemTemplate
                    .Replace("{{smk.smk_cod}}", WebUtility.HtmlEncode(item.smk.SmkCod))
                    .Replace("{{smk.smk_nome}}", WebUtility.HtmlEncode(item.smk.SmkNome))
                    .Replace("{{iop.iop_qtde}}", item.iop.IopQtde.ToString())
                    .Replace("{{iop.iop_valor}}", item.iop.IopValor.ToString("N2"));
                    

                // The subtotal does multiply by quantity: a unit value of 50.00 with quantity 3
                // adds 150.00.
                subtotal += item.iop.IopValor * item.iop.IopQtde;

                itens.AppendLine(linha);
            }

            html = html.Replace("{{orp_subtotal}}", subtotal.ToString("N2"));

            // Despite the name, this holds the final total, which stays equal to the subtotal when
            // there is no discount.
            decimal desconto1 = subtotal;


            string htmlStart = "<!-- BEGIN:ORP_DESC_DETAIL -->";
            string htmlEnd = "<!-- END:ORP_DESC_DETAIL -->";

            int start1 = html.IndexOf(htmlStart) + htmlStart.Length;
            int end1 = html.IndexOf(htmlEnd);

            // The trimmed inner text of the discount block is what the removal branches below
            // search for and replace with an empty string, leaving the two marker comments in
            // place.
            string descDetailsTemplate = html.Substring(start1, end1 - start1).Trim();

            // The discount amount is printed even when it is zero.
            html = html.Replace("{{orp.orp_val_desc}}", orp.OrpValDesc.ToString("N2"));

            if (orp.OrpValDesc > 0)
            {
                // A subtotal of 200.00 with a discount of 30.00 gives a total of 170.00.
                desconto1 = subtotal - orp.OrpValDesc;

                if (orp.OrpTdcMtvCod > 0)
                {
                    // Any failure in these lookups, including a null reason, type or contract
                    // company, drops the whole detail block. html is changed only at the final
                    // Replace, so it is never left half-filled.
                    try
                    {
                        TdcMtv? tdcMtv = _contextOrp.TdcMtvs
                        .Where(x => x.TdcMtvCod == orp.OrpTdcMtvCod).FirstOrDefault();

                        Tdc? tdid = _contextOrp.Tdcs
                        .Where(x => x.TdcCod == tdcMtv.TdcCod).FirstOrDefault();


                        string minhanovavariavel = $"<strong>Tipo: </strong>{WebUtility.HtmlEncode(tdid.TdcNome)}";

                        if (!tdcMtv.TdcMtvDsc.IsNullOrEmpty())
                        {
                            minhanovavariavel = minhanovavariavel + $" - {WebUtility.HtmlEncode(tdcMtv.TdcMtvDsc)}";
                        }

                        // The payment number and contract company are appended only when present.
                        // The observation line is always appended, and it is blank when there is
                        // no observation.
                        if (orp.OrpNumOrcPag != null)
                        {
                            minhanovavariavel = minhanovavariavel + $" &nbsp;<strong> Nº Pagamento: </strong>{WebUtility.HtmlEncode(orp.OrpNumOrcPag.Trim())}";
                        }

                        if (orp.OrpEmpCodCtr != null)
                        {
                            var empCtr = _contextOrp.Set<Emp>().FirstOrDefault(x => x.EmpCod == orp.OrpEmpCodCtr);
                            minhanovavariavel = minhanovavariavel + $" &nbsp; <strong> Empresa: </strong>{WebUtility.HtmlEncode(empCtr.EmpNomeFantasia.Trim())}";
                        }
                        minhanovavariavel = minhanovavariavel + $"<br><strong> Observação: </strong>{WebUtility.HtmlEncode(orp.OrpTdcObs)}";

                        html = html.Replace("{{orp_desconto_detalhes}}", minhanovavariavel);

                    }
                    catch
                    {
                        html = html.Replace(descDetailsTemplate, "");
                    }
                 
                }
                else
                {
                    html = html.Replace(descDetailsTemplate, "");
                }

            }
            else
            {
                html = html.Replace(descDetailsTemplate, "");
            }

            // A negative total is possible if the discount exceeds the subtotal; it is printed as
            // is.
            html = html.Replace("{{orp_valor}}", desconto1.ToString("N2"));

 
            // The span from the BEGIN marker through the END marker, markers included, is replaced
            // by the built rows. It reuses end from before the totals and discount were
            // substituted, so those placeholders must sit after the item block for the offset to
            // still point at the END marker.
            html = html.Replace(
                html.Substring(html.IndexOf(itemStart), (end + itemEnd.Length) - html.IndexOf(itemStart)),
                itens.ToString()
            );

           var debCompleto = new DTOImpressaoResponse();
            debCompleto.tipoRegistro = "ORP";
            debCompleto.base64=_syncFusion.ConvertHtmlToPdf(html);
            return debCompleto;
        }
    }
}
