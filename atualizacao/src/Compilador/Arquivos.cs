/*
 * Static helpers for file-system chores: deleting named files from a folder, creating a uniquely
 * named scratch folder under the working directory, and removing a folder recursively. Failures
 * are rethrown as plain exceptions whose message includes the path involved.
 */
using System;



using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO.Compression;


namespace Compilador
{
    public  class Arquivos
    {
   
        public static void ExcluirArquivos(string caminhoPasta, params string[] nomesArquivos)
        {
            // Names whose file does not exist are skipped; the first failed deletion stops the
            // loop, leaving earlier files deleted and later ones untouched.
            foreach (var nomeArquivo in nomesArquivos)
            {
                var caminhoArquivo = Path.Combine(caminhoPasta, nomeArquivo);
                if (File.Exists(caminhoArquivo))
                {
                    try
                    {
                        File.Delete(caminhoArquivo);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception($"Erro ao excluir {caminhoArquivo}: {ex.Message}");
                    }
                }
            }
        }
        public static string CriapastaTemp()
        {
            try
            {
                string current = Directory.GetCurrentDirectory();
                // The first 8 hex digits of a dashless GUID give names like repo_temp_3f2a9c1b, so
                // repeated calls get distinct folders.
                string pastaTemporaria = "repo_temp_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                string nomeFinalPasta = Path.Combine(current,pastaTemporaria);
                Directory.CreateDirectory(nomeFinalPasta);

                return  nomeFinalPasta;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao criar pasta.\n" + ex.ToString());
            }
        }

            internal static void ExcluirPasta(string pasta)
        {
            try
            {
                if (Directory.Exists(pasta))
                {
               
                    var arquivos = Directory.GetFiles(pasta, "*", SearchOption.AllDirectories);
                    // Clearing attributes first lets the recursive delete remove read-only files,
                    // which it would otherwise reject.
                    foreach (var arquivo in arquivos)
                    {
                        File.SetAttributes(arquivo, FileAttributes.Normal);
                    }

                    Directory.Delete(pasta, true);
                    Console.WriteLine("Pasta excluída: " + pasta);
                }
                else
                {
                    // A missing folder is not treated as an error; it is only logged to the
                    // console.
                    Console.WriteLine("Pasta não encontrada: " + pasta);
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Erro ao excluir a pasta '{pasta}': {ex.Message}", ex);
            }

        }





    }
}
