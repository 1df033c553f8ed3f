using System.Diagnostics;

namespace BackEnd.Tests;

public class PartogramaTests
{
    // `PartogramaDllPB USER PASSWORD` prints the password encrypted with the upper-cased login.
    // By hand, login MARIA (M77 A65 R82 I73 A65), password SENHA123: character i (from 1) becomes
    // 138 - c - ((i + login[i % 5]) % 10): S83 -> 138-83-6 = '1', E69 -> 65 'A', N78 -> 54 '6',
    // H72 -> 57 '9', A65 -> 71 'G', '1'49 -> 88 'X', '2'50 -> 79 'O', '3'51 -> 86 'V'.
    [Fact]
    public void Programa_ImprimeASenhaCriptografada()
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PartogramaDllPB.dll"));
        info.ArgumentList.Add("maria");
        info.ArgumentList.Add("senha123");

        using var processo = Process.Start(info)!;
        string linha = processo.StandardOutput.ReadLine();
        processo.WaitForExit();

        Assert.Equal(0, processo.ExitCode);
        Assert.Equal("1A69GXOV", linha);
    }
}
