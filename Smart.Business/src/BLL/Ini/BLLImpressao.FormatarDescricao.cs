/*
 * Builds one printable description line for an item, taking its text from the extended
 * description, the observation or the name, and prefixing code and quantity when interno is true.
 */
using System;
using Smart.Database;
using Smart.Business.DAL;

namespace Smart.Business.BLL.Ini
{
    public partial class BLLImpressao : BLL
    {
        /// <summary>
        /// Members resolve at run time; with interno, code "A1", quantity 2 and text "X" give "A1 -
        /// 2 X\line ".
        /// </summary>
        string FormatarDescricao(dynamic item, bool interno)
        {
            // A "?" name is never printed; the observation is used when there is no extended
            // description.
            if (item.exms.ExmNome.Trim() == "?")
            {
                if (!String.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                    return interno ?
                        String.Format("{0} - {1} {2}\\line ", item.exms.ExmSmkCod.Trim(), item.exss.ExsQtde, item.exms.ExmDescExtendida.Trim()) :
                        item.exms.ExmDescExtendida.Trim() + "\\line ";

                return interno ?
                    String.Format("{0} - {1} {2}\\line ", item.exms.ExmSmkCod.Trim(), item.exss.ExsQtde, item.exss.ExsObs.Trim()) :
                    item.exss.ExsObs.Trim() + "\\line ";
            }

            // Otherwise a non-blank extended description outranks the name.
            if (!String.IsNullOrWhiteSpace(item.exms.ExmDescExtendida))
                return interno ?
                    String.Format("{0} - {1} {2}\\line ", item.exms.ExmSmkCod.Trim(), item.exss.ExsQtde, item.exms.ExmDescExtendida.Trim()) :
                    item.exms.ExmDescExtendida.Trim() + "\\line ";

            return interno ?
                String.Format("{0} - {1} {2}\\line ", item.exms.ExmSmkCod.Trim(), item.exss.ExsQtde, item.exms.ExmNome.Trim()) :
                item.exms.ExmNome.Trim() + "\\line ";
        }
    }
}
