/*
 * Text utilities for files: an in-place literal replacement and the extraction of a quoted version
 * string from a source line.
 */
namespace Compilador
{

    public static class Texto
    {
        public static void SubstituirTextoNoArquivo(string caminhoArquivo, string textoAntigo, string textoNovo)
        {
            if (!File.Exists(caminhoArquivo))
            {
                throw new FileNotFoundException("Arquivo não encontrado.", caminhoArquivo);
            }

            string conteudo = File.ReadAllText(caminhoArquivo);
            // Every occurrence is replaced with an ordinal, case-sensitive match; the whole file
            // is held in memory and rewritten even when nothing matched.
            conteudo = conteudo.Replace(textoAntigo, textoNovo);
            File.WriteAllText(caminhoArquivo, conteudo);
        }


        public static string ObterVersaoDoArquivo(string caminhoArquivo)
        {
            if (!File.Exists(caminhoArquivo))
            {
                throw new FileNotFoundException("Arquivo não encontrado.", caminhoArquivo);
            }

            var linhas = File.ReadAllLines(caminhoArquivo);
            foreach (var linha in linhas)
            {
                if (linha.Contains("private static string _versao"))
                {
                    // Takes the text between the first and last double quote, so private static
                    // string _versao = "1.4.2"; yields 1.4.2; a matching line with fewer than two
                    // quotes is passed over and the search continues.
                    int inicio = linha.IndexOf('"');
                    int fim = linha.LastIndexOf('"');
                    if (inicio >= 0 && fim > inicio)
                    {
                        return linha.Substring(inicio + 1, fim - inicio - 1);
                    }
                }
            }

            throw new Exception("Linha com a versão não encontrada no arquivo.");
        }
    }
}
