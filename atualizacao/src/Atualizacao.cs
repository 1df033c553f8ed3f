/*
 * Applies the saved installation settings to the deployed gateway and frontend files, then starts
 * the IIS application pools. Inicia makes sure config.ini exists in the working folder, showing
 * frm_dados when it does not. It then parses the file's key=value lines and makes literal
 * replacements through Texto.SubstituirTextoNoArquivo. Finally it calls IniciaPools, deletes two
 * setup files and reports completion. Every path is built from the current working directory.
 */
using System.Diagnostics;
using Compilador;
using Microsoft.Web.Administration;

namespace atualizacao
{
    public class Atualizacao
    {
        internal void Inicia()
        {
       

            string path_base = Path.Combine(Directory.GetCurrentDirectory());
            string path_config = Path.Combine(Directory.GetCurrentDirectory(), "config.ini");


            // The dialog is expected to write config.ini; if the file still does not exist
            // afterward, the update stops with an exception.
            if (!File.Exists(path_config))
            {
                frm_dados frm_dados = new frm_dados();
                frm_dados.ShowDialog();

                if (!File.Exists(path_config))
                {
                    throw new Exception("Não configurado");
                }
            }

            // Lê o arquivo e carrega em dictionary
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (var linha in File.ReadAllLines(path_config))
            {
                // Lines without '=' are skipped and only the first '=' splits, so
                // "EnderecoApi=a=b" gives key EnderecoApi and value "a=b"; a repeated key keeps
                // its last value.
                if (!string.IsNullOrWhiteSpace(linha) && linha.Contains("="))
                {
                    var chaveValor = linha.Split(new[] { '=' }, 2);
                    dictionary[chaveValor[0].Trim()] = chaveValor[1].Trim();
                }
            }

            string endereco_api = string.Empty;
            string site_nome = string.Empty;
            string https_config = string.Empty;

            dictionary.TryGetValue("EnderecoApi", out endereco_api);
            dictionary.TryGetValue("SiteNome", out site_nome);
            dictionary.TryGetValue("ConfigHttps", out https_config);

            string https_antigo = string.Empty;
            string https_novo = string.Empty;

            // Only a value equal to FALSE, ignoring case, turns https downstream schemes into
            // http; any other value, such as "True", turns http into https.
            if (https_config.ToUpper() == "FALSE")
            {
                https_antigo = @"""DownstreamScheme"": ""https"",";
                https_novo = @"""DownstreamScheme"": ""http"",";
            }
            else
            {
                https_antigo = @"""DownstreamScheme"": ""http"",";
                https_novo = @"""DownstreamScheme"": ""https"",";
            }

            Texto.SubstituirTextoNoArquivo(path_base + "\\Smart.ApiGateway\\configuration.json", https_antigo, https_novo);

            string api_antiga = string.Empty;
            string api_nova = string.Empty;

            // The fixed placeholder address is replaced literally, so once a first run has swapped
            // it out, this call finds no match and leaves the file unchanged.
            api_antiga = "https://localhost:7242";
            api_nova = endereco_api;

            Texto.SubstituirTextoNoArquivo(path_base + "\\Smart.ApiGateway\\configuration.json", api_antiga, api_nova);
    
            // For example, SiteNome "loja" yields <base href="/loja/"> in place of the marker.
            Texto.SubstituirTextoNoArquivo(path_base + "\\Smart.Frontend\\index.html", "XXXX________CHAVE_INDEX________XXXXXX", "<base href=\"/" + site_nome + "/\">");

            IniciaPools();

            Arquivos.ExcluirArquivos(path_base, "sfx-config.txt", "start.bat");

            MessageBox.Show("Sistema atualizado.");

        }
        internal void IniciaPools()
        {
            // Cria o conteúdo do arquivo .bat temporário
            string batContent = @"@echo off
                            :: Eleva para administrador se necessário
                            fltmc >nul 2>&1 || (
                                powershell -Command ""Start-Process '%~f0' -Verb runAs""
                                exit /b
                            )

                            echo Iniciando pools do IIS...

                            %windir%\system32\inetsrv\appcmd start apppool /apppool.name:""smart.api""
                            %windir%\system32\inetsrv\appcmd start apppool /apppool.name:""smart.autenticacao""
                            %windir%\system32\inetsrv\appcmd start apppool /apppool.name:""smart.gateway""
                            %windir%\system32\inetsrv\appcmd start apppool /apppool.name:""smart.front""

                            ";

            // Escreve o arquivo temporário numa pasta temporária do usuário (ex: %TEMP%)
            string tempBatPath = Path.Combine(Path.GetTempPath(), "iniciar_pools.cmd");
            // The script is rewritten in the temp folder on each call, replacing any earlier copy,
            // and relaunches itself as administrator when it is not already elevated.
            File.WriteAllText(tempBatPath, batContent);

            // Inicia o arquivo como administrador
            var processInfo = new ProcessStartInfo
            {
                FileName = tempBatPath,
                UseShellExecute = true,
                Verb = "runas", // Força execução como admin
                WindowStyle = ProcessWindowStyle.Normal
            };

            // The launch is not awaited; a failure such as a declined elevation prompt is shown to
            // the user instead of stopping the update.
            try
            {
                Process.Start(processInfo);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao tentar iniciar os pools do IIS: " + ex.Message);
            }
        }
    }
}
