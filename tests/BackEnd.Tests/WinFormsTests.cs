using System.Diagnostics;

namespace BackEnd.Tests;

/// <summary>
/// PararPools and atualizacao: their net48 builds run under Mono with Xvfb, as the README
/// starts them, in a temporary folder laid out as each expects. Both end on a MessageBox, so the
/// test ends the program once what it writes is there.
/// </summary>
public class WinFormsTests
{
    private static readonly string[] Pools = { "smart.api", "smart.autenticacao", "smart.gateway", "smart.front" };

    [Fact]
    public void PararPools_escreve_o_script_que_para_os_quatro_pools()
    {
        string pasta = CriarPasta();

        Assert.True(ExecutarAte(Exe("PararPools", "PararPools"), pasta, "stop_pools.cmd",
            conteudo => Pools.All(p => conteudo.Contains($"appcmd stop apppool /apppool.name:\"{p}\""))));
    }

    [Fact]
    public void Atualizacao_aplica_o_config_ini_e_escreve_o_script_que_inicia_os_pools()
    {
        string pasta = CriarPasta();
        File.WriteAllLines(Path.Combine(pasta, "config.ini"), new[] { "EnderecoApi=http://127.0.0.1:5000", "SiteNome=smart", "ConfigHttps=False" });
        Directory.CreateDirectory(Path.Combine(pasta, "Smart.ApiGateway"));
        File.WriteAllText(Path.Combine(pasta, "Smart.ApiGateway", "configuration.json"),
            "{ \"Routes\": [ { \"DownstreamScheme\": \"https\", \"DownstreamHost\": \"https://localhost:7242\" } ] }");
        Directory.CreateDirectory(Path.Combine(pasta, "Smart.Frontend"));
        File.WriteAllText(Path.Combine(pasta, "Smart.Frontend", "index.html"),
            "<head>XXXX________CHAVE_INDEX________XXXXXX</head>");

        Assert.True(ExecutarAte(Exe("atualizacao", "atualizacao"), pasta, "iniciar_pools.cmd",
            conteudo => Pools.All(p => conteudo.Contains($"appcmd start apppool /apppool.name:\"{p}\""))));
        Assert.Equal("{ \"Routes\": [ { \"DownstreamScheme\": \"http\", \"DownstreamHost\": \"http://127.0.0.1:5000\" } ] }",
            File.ReadAllText(Path.Combine(pasta, "Smart.ApiGateway", "configuration.json")));
        Assert.Equal("<head><base href=\"/smart/\"></head>", File.ReadAllText(Path.Combine(pasta, "Smart.Frontend", "index.html")));
    }

    private static string CriarPasta()
    {
        string pasta = Path.Combine(Path.GetTempPath(), "winforms-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(pasta, "tmp"));
        return pasta;
    }

    /// <summary>The exe the test project's build made through its ProjectReference, in the same configuration.</summary>
    private static string Exe(string parte, string nome)
    {
        var saida = new DirectoryInfo(AppContext.BaseDirectory);
        return Path.Combine(Maquina.Raiz(), parte, "bin", saida.Parent.Name, "net48", nome + ".exe");
    }

    /// <summary>
    /// Runs the exe in the folder with its %TEMP% in tmp/ and waits until the script it writes there
    /// is complete; then ends it. False if the script never came.
    /// </summary>
    private static bool ExecutarAte(string exe, string pasta, string nomeScript, Func<string, bool> completo)
    {
        var psi = new ProcessStartInfo("xvfb-run", $"-a mono \"{exe}\"")
        {
            WorkingDirectory = pasta,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        psi.Environment["MONO_IOMAP"] = "all";
        psi.Environment["TMPDIR"] = Path.Combine(pasta, "tmp");

        using var processo = Process.Start(psi);
        processo.BeginOutputReadLine();
        processo.BeginErrorReadLine();
        string caminho = Path.Combine(pasta, "tmp", nomeScript);
        try
        {
            var limite = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < limite)
            {
                if (File.Exists(caminho) && completo(File.ReadAllText(caminho)))
                    return true;
                Thread.Sleep(200);
            }
            return false;
        }
        finally
        {
            if (!processo.HasExited)
                processo.Kill(entireProcessTree: true);
            processo.WaitForExit();
        }
    }
}
