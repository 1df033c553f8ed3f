/*
 * Formats one item as a text line of code, quantity and description, chosen from the item's
 * extended description, observation or name, and ends it with the RTF \line break.
 */
using DocumentEditor = Syncfusion.EJ2.DocumentEditor;
using Smart.Database;
using Smart.Utils;
using Syncfusion.Drawing;
using Dapper;
using Microsoft.EntityFrameworkCore;

namespace Smart.Business.BLL.Ini
{
    public partial class BLLImpressao : BLL
    {
        private string FormatItemInterno(dynamic item)
        {
            // A non-empty extended description always wins; otherwise a name of "?" falls back to
            // the observation, else the name is used. Example: name "?", no extended description,
            // code "A1 ", quantity 2, observation "box" gives "A1 - 2 box".
            var retorno =
                item.exms.ExmNome.Trim() == "?" ?
                    !string.IsNullOrEmpty(item.exms.ExmDescExtendida) ? //se tenho descricao extendida...
                        string.Format("{0} - {1} {2}", (object)item.exms.ExmSmkCod.Trim(), (object)item.exss.ExsQtde, (object)item.exms.ExmDescExtendida.Trim()) : //formato com descricao extendida
                        string.Format("{0} - {1} {2}", (object)item.exms.ExmSmkCod.Trim(), (object)item.exss.ExsQtde, (object)item.exss.ExsObs.Trim()) : //formato com observacao
                    !string.IsNullOrEmpty(item.exms.ExmDescExtendida) ?
                        string.Format("{0} - {1} {2}", (object)item.exms.ExmSmkCod.Trim(), (object)item.exss.ExsQtde, (object)item.exms.ExmDescExtendida.Trim()) : //formato com descricao extendida
                        string.Format("{0} - {1} {2}", (object)item.exms.ExmSmkCod.Trim(), (object)item.exss.ExsQtde, (object)item.exms.ExmNome.Trim()); //formato com descricao normal
            // The trailing space ends the \line control word so the following text is not read as
            // part of it.
            return retorno + "\\line ";
        }
    }
}
