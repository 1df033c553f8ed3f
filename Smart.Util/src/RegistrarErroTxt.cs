/*
 * Appends one line with a timestamp, the message and an optional detail to a per-day text file in
 * the directory of the executing assembly. pTitulo is not written to the file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Smart.Util
{
    public static class RegistrarErroTxt
    {
        public static void LogArquivoLocal(string pTitulo, string pMensagem, string pDetalhe)
        {
            try
            {
                // Any failure here, such as an unwritable folder or a locked file, is swallowed,
                // so logging never throws back to the caller.
                string caminho = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (!Directory.Exists(caminho)) { Directory.CreateDirectory(caminho); }
                StreamWriter sw = new StreamWriter($"{caminho}\\{DateTime.Today.ToString("yyyy-dd-MM")}-logException.txt", true, Encoding.UTF8);

                sw.WriteLine($"{DateTime.Today.ToString("yyyy-MM-dd")} {DateTime.Now.ToString("HH:mm:ss")} -  " + (String.IsNullOrEmpty(pMensagem) ? "" : pMensagem) + ". " + (String.IsNullOrEmpty(pDetalhe) ? "" : "Detalhe:" + pDetalhe));
                sw.Flush();
                sw.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
