/*
 * Appends one line with date, time, message and optional detail to a per-day text file in the
 * directory of the running assembly. Any failure, including I/O errors, is swallowed, so logging
 * never throws to the caller.
 */
using System.Reflection;
using System.Text;

namespace Smart.Business.UTIL;

public static class RegistrarErroTxt
{
    public static void LogArquivoLocal(string pTitulo, string pMensagem, string pDetalhe)
    {
        try
        {
            string caminho = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (!Directory.Exists(caminho))
            {
                Directory.CreateDirectory(caminho);
            }
            // The file is opened in append mode, so calls on the same day accumulate in one file.
            StreamWriter streamWriter = new StreamWriter(caminho + "\\" + DateTime.Today.ToString("yyyy-dd-MM") + "-logException.txt", true, Encoding.UTF8);
            streamWriter.WriteLine(DateTime.Today.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " -  " + (String.IsNullOrEmpty(pMensagem) ? "" : pMensagem) + ". " + (String.IsNullOrEmpty(pDetalhe) ? "" : "Detalhe:" + pDetalhe));
            streamWriter.Flush();
            streamWriter.Close();
        }
        catch (Exception)
        {
            return;
        }
    }
}
