/*
 * Builds the printable body of one exam request and returns it rendered as base64. It loads the
 * request's exam rows joined to their exam records and turns each row into an RTF line, grouped as
 * internal or external and optionally by exam type. Page breaks are placed according to the print
 * options. The text is then wrapped as an RTF document, the DTO's fields are filled, and the DTO
 * is passed to the `_syncFusion` component for rendering. Header, footer and margins are loaded
 * before the body is built, and field filling runs after the RTF is set.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.BLL.Descritores;
using Smart.Business.DTO.Impressao;
using Smart.Business.Extensao;
using Smart.Database.Models;
using System;
using System.Linq;
using System.Net.Mail;
using System.Net.Security;
using System.Web;

namespace Smart.Business.BLL.Ini
{
    public partial class BLLImpressao : BLL
    {
        /// <summary>
        /// With the defaults, no signing is requested and the hash and QR key are empty strings.
        /// </summary>
        public DTOImpressaoResponse ImprimirPedidoExame(DTOImpressao dtoImpressao, bool sign = false, string hash = "", string chaveQrCode = "")
        {
            // A new context is created from the factory for this call and disposed when the using
            // block ends, so every query below must run inside it.
            using (var _smartDbPedidoExameContext = this._smartDbPedidoExameContext.CreateDbContext())
            {
                // The signing inputs are stored on the instance rather than passed along, so they
                // keep the values of the most recent call.
                this._sign = sign;
                this._hash = hash;
                this._chaveQrCode = chaveQrCode;

                string texto = "";
                bool temItem = false;

                var bllDescritores = _serviceProvider.GetRequiredService<BLLDescritor>();

                // Each step returns the DTO and the result is reassigned. Header and footer come
                // first, then margins.
                dtoImpressao = bllDescritores.BuscarCabecalhoRodape(dtoImpressao);
                dtoImpressao = ObterMargensImpressao(dtoImpressao);
                // The defaults print both internal and external items as one continuous text with
                // no page breaks.
                var separarInternoExterno = false;
                var separarTipoExame = false;
                var imprimirInterno = true;
                var imprimirExterno = true;
                var isSeparaItemInterno = false;
                var isSeparaItemExterno = false;

                // When `Opcoes` is null, or the code is not "I", "E" or "P", the defaults above
                // stay in place. "I" drops external items, "E" drops internal items, and only "P"
                // reads the four separation flags.
                if (dtoImpressao.Opcoes != null)
                    switch (dtoImpressao.Opcoes.TipoImpressaoPedido)
                    {
                        case "I":
                            imprimirExterno = false;
                            break;
                        case "E":
                            imprimirInterno = false;
                            break;
                        case "P":

                            separarInternoExterno = dtoImpressao.Opcoes.SepararItemInternoExterno.Value;
                            separarTipoExame = dtoImpressao.Opcoes.SepararItemTipoExame.Value;
                            isSeparaItemInterno = dtoImpressao.Opcoes.SepararItemInterno.Value;
                            isSeparaItemExterno = dtoImpressao.Opcoes.SepararItemExterno.Value;

                            break;
                        default:
                            break;
                    }

                // Joins request items to exam records on `ExsExmCod` = `ExmCod` and keeps rows for
                // this patient and request timestamp. The result is still a query, so each later
                // `Where(...).ToList()` runs its own database query.
                var lista = _smartDbPedidoExameContext.Exss.Join(_smartDbPedidoExameContext.Exms, exss => exss.ExsExmCod, exms => exms.ExmCod, (exss, exms) => new { exss, exms }).Where(x => x.exss.ExsPexPac == dtoImpressao.PexPac && x.exss.ExsPexDthr == dtoImpressao.PexDthr).Select(x => new { exms = x.exms, exss = x.exss });

                // When grouping by type, each distinct `ExmTipo` gets its own internal block and
                // external block.
                if (separarTipoExame)
                {
                    // No ordering is applied, so the order of the type groups is whatever the
                    // database returns for the distinct query.
                    var listaTipo = lista.Select(x => x.exms.ExmTipo).Distinct().ToList();
                    var cont = 1;
                    var contTipo = listaTipo.Count();
                    foreach (string exmtipo in listaTipo)
                    {
                        // `ExsPedInt` equal to "S" marks an internal item. Any other value is
                        // treated as external.
                        var listaInterno = lista.Where(x => x.exss.ExsPedInt == "S" && x.exms.ExmTipo == exmtipo).ToList();
                        var listaExterno = lista.Where(x => x.exss.ExsPedInt != "S" && x.exms.ExmTipo == exmtipo).ToList();

                        bool moreInterno = false;
                        // This is true only when both per-item flags are set. It then adds a break
                        // after every item in both lists, not only in the list whose flag is set.
                        var separarItemTipoExame = ((isSeparaItemInterno && isSeparaItemExterno));

                        // `moreInterno` records that internal lines were written, so the external
                        // block can decide whether to start on a new page.
                        if (listaInterno.Count > 0 && imprimirInterno)
                        {
                            temItem = true;
                            moreInterno = true;
                            for (int exames = 0; exames < listaInterno.Count; exames++)
                            {
                                var item = listaInterno[exames];
                                // An exam named "?" takes its text from the extended description,
                                // or else from the item's own `ExsObs`. Other exams fall back to
                                // `ExmNome`. Internal lines are prefixed with code and quantity,
                                // so code "123", quantity 2 and description "Hemograma" give "123
                                // - 2 Hemograma" followed by an RTF line break.
                                if (item.exms.ExmNome.Trim() == "?")
                                {
                                    if (!string.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                                    {
                                        texto = texto + item.exms.ExmSmkCod.Trim() + " - " + item.exss.ExsQtde + " " + item.exms.ExmDescExtendida.Trim() + "\\line ";
                                    }
                                    else
                                    {
                                        texto = texto + item.exms.ExmSmkCod.Trim() + " - " + item.exss.ExsQtde + " " + item.exss.ExsObs.Trim() + "\\line ";
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                                    {
                                        texto = texto + item.exms.ExmSmkCod.Trim() + " - " + item.exss.ExsQtde + " " + item.exms.ExmDescExtendida.Trim() + "\\line ";
                                    }
                                    else
                                    {
                                        texto = texto + item.exms.ExmSmkCod.Trim() + " - " + item.exss.ExsQtde + " " + item.exms.ExmNome.Trim() + "\\line ";
                                    }
                                }

                                // A page break goes between items but never after the last one. It
                                // is skipped when internal and external items are separated as
                                // blocks. For example, with 3 internal items and
                                // `isSeparaItemInterno` set, breaks follow items 0 and 1, giving 3
                                // pages.
                                if (
                                        (!separarInternoExterno) &&
                                        (separarItemTipoExame | isSeparaItemInterno) &&
                                        (exames < (listaInterno.Count - 1)
                                    )
                                   )
                                    texto += "\\page ";
                            }

                        }

                        // External lines carry only the description text, without code or
                        // quantity.
                        if (listaExterno.Count > 0 && imprimirExterno)
                        {
                            temItem = true;
                            // A page break before the external block is added only if internal
                            // lines were already written and any separation flag is on. This keeps
                            // the document from opening with a blank page.
                            if (moreInterno && (separarInternoExterno | isSeparaItemInterno | isSeparaItemExterno))
                                texto += "\\page ";

                            for (int exames = 0; exames < listaExterno.Count; exames++)
                            {
                                var item = listaExterno[exames];
                                if (item.exms.ExmNome.Trim() == "?")
                                {
                                    if (!string.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                                        texto = texto + item.exms.ExmDescExtendida.Trim() + "\\line ";
                                    else
                                        texto = texto + item.exss.ExsObs.Trim() + "\\line ";
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                                        texto = texto + item.exms.ExmDescExtendida.Trim() + "\\line ";
                                    else
                                        texto = texto + item.exms.ExmNome.Trim() + "\\line ";
                                }


                                // This follows the same between-items rule as the internal loop,
                                // driven here by `isSeparaItemExterno`.
                                if (
                                   (!separarInternoExterno) &&
                                    (separarItemTipoExame | isSeparaItemExterno) &&
                                    (exames < (listaExterno.Count - 1))
                                   )
                                    texto += "\\page ";
                            }
                        }

                        // Type groups are separated by a page break, except after the last group.
                        // With 3 types, breaks follow the first and second groups. `cont` counts
                        // every type, whether or not it wrote any lines.
                        if (contTipo > 1 && cont < contTipo)
                            texto += "\\page ";

                        cont++;
                    }
                }
                else
                {
                    // Without grouping by type, all internal items are written first and then all
                    // external items, using the same line and page-break rules as the grouped
                    // path.
                    var listaInterno = lista.Where(x => x.exss.ExsPedInt == "S").ToList();
                    var listaExterno = lista.Where(x => x.exss.ExsPedInt != "S").ToList();

                    bool moreInterno = false;
                    // This is true only when both per-item flags are set, which puts a break after
                    // every item in both lists.
                    var separarItemTipoExame = ((isSeparaItemInterno && isSeparaItemExterno));

                    // As in the grouped path, `moreInterno` lets the external block know whether
                    // it needs a leading page break.
                    if (listaInterno.Count > 0 && imprimirInterno)
                    {
                        temItem = true;
                        moreInterno = true;
                        for (int exames = 0; exames < listaInterno.Count; exames++)
                        {
                            var item = listaInterno[exames];
                            // "?" exams use the extended description or the item observation, and
                            // other exams use the extended description or the name. Each line is
                            // prefixed with code and quantity.
                            if (item.exms.ExmNome.Trim() == "?")
                            {
                                if (!string.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                                {
                                    texto = texto + item.exms.ExmSmkCod.Trim() + " - " + item.exss.ExsQtde + " " + item.exms.ExmDescExtendida.Trim() + "\\line ";
                                }
                                else
                                {
                                    texto = texto + item.exms.ExmSmkCod.Trim() + " - " + item.exss.ExsQtde + " " + item.exss.ExsObs.Trim() + "\\line ";
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                                {
                                    texto = texto + item.exms.ExmSmkCod.Trim() + " - " + item.exss.ExsQtde + " " + item.exms.ExmDescExtendida.Trim() + "\\line ";
                                }
                                else
                                {
                                    texto = texto + item.exms.ExmSmkCod.Trim() + " - " + item.exss.ExsQtde + " " + item.exms.ExmNome.Trim() + "\\line ";
                                }
                            }

                            // A break is added between internal items only, never after the last
                            // one, and not when the two lists are separated as whole blocks.
                            if (
                                    (!separarInternoExterno) &&
                                    (separarItemTipoExame | isSeparaItemInterno) &&
                                    (exames < (listaInterno.Count - 1)
                                )
                               )
                                texto += "\\page ";
                        }

                    }

                    if (listaExterno.Count > 0 && imprimirExterno)
                    {
                        temItem = true;
                        // The external block starts on a new page only after written internal
                        // lines and when some separation flag is on.
                        if (moreInterno && (separarInternoExterno | isSeparaItemInterno | isSeparaItemExterno))
                            texto += "\\page ";

                        for (int exames = 0; exames < listaExterno.Count; exames++)
                        {
                            var item = listaExterno[exames];
                            if (item.exms.ExmNome.Trim() == "?")
                            {
                                if (!string.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                                    texto = texto + item.exms.ExmDescExtendida.Trim() + "\\line ";
                                else
                                    texto = texto + item.exss.ExsObs.Trim() + "\\line ";
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                                    texto = texto + item.exms.ExmDescExtendida.Trim() + "\\line ";
                                else
                                    texto = texto + item.exms.ExmNome.Trim() + "\\line ";
                            }


                            // A break is added between external items only, under the same
                            // conditions as the internal loop but using `isSeparaItemExterno`.
                            if (
                               (!separarInternoExterno) &&
                                (separarItemTipoExame | isSeparaItemExterno) &&
                                (exames < (listaExterno.Count - 1))
                               )
                                texto += "\\page ";
                        }
                    }
                }

                // `temItem` stays false when the request has no rows, or when the "I"/"E" choice
                // excluded every row present. In that case a warning is thrown instead of printing
                // an empty document.
                if (!temItem)
                {
                    throw new SmartWarningException("Não foi possível imprimir o documento com a opção de impressão especificada.");
                }

                // `\line` and `\page` are RTF control words, so the accumulated text is wrapped in
                // a minimal RTF header and closing brace.
                dtoImpressao.regDetail = "{\\rtf1\\ansi\\ " + texto + "}";

                // This needs `PexPac` to hold a value. Generic field handling runs before the
                // specific handling, and each returns the updated DTO.
                dtoImpressao = this.TratarCampos(dtoImpressao.PexPac.Value, dtoImpressao);
                dtoImpressao = this.TratarCamposEspecificos(dtoImpressao);

                // The response is tagged "PEX" and carries the rendered document as base64 from
                // `ConfigurarImpressao`.
                var retorno = new DTOImpressaoResponse
                {
                    tipoRegistro = "PEX",
                    base64 = _syncFusion.ConfigurarImpressao(dtoImpressao)
                };
                return retorno;
            }
        }
    }
}
