/*
 * Builds one line of printed text for an external item from its dynamic exam record, choosing
 * between the extended description, the name and a fallback note.
 */
#region using
using System;
using System.ComponentModel.DataAnnotations;

using Smart.Database;
using Dapper;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.Pdf;
using Syncfusion.Drawing;
using Syncfusion.EJ2.DocumentEditor;
using System.Net.Http;
using Newtonsoft.Json;
#endregion

namespace Smart.Business.BLL.Ini
{
    public partial class BLLImpressao : BLL
    {
        private string FormatItemExterno(dynamic item)
        {
            // An extended description that is not empty always wins. Otherwise the name is used,
            // except when the name is just "?"; then the ExsObs note replaces it.
            string strDescription = item.exms.ExmNome.Trim() == "?" ? (string)(!string.IsNullOrEmpty((string)item.exms.ExmDescExtendida) ? item.exms.ExmDescExtendida.Trim() : item.exss.ExsObs.Trim()) : (string)(!string.IsNullOrEmpty((string)item.exms.ExmDescExtendida) ? item.exms.ExmDescExtendida.Trim() : item.exms.ExmNome.Trim());
            
            // Appends the RTF \line control word, so each formatted item ends with its own line
            // break.
            return strDescription + "\\line ";
        }
    }
}
