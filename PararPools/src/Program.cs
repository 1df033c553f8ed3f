/*
 * Stops a fixed set of IIS application pools at startup: Main initializes application
 * configuration, then PararPools writes a batch script to the temp folder and launches it
 * elevated. Launch failures appear in a message box, and the program never waits for the script.
 */
namespace PararPools;

internal static class Program
{
    /// <summary>
    ///  The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
        // To customize application configuration such as set high DPI settings or default font,
        // see https://aka.ms/applicationconfiguration.
        ApplicationConfiguration.Initialize();
        PararPools();
    }

    internal static void PararPools()
    {
        // The script checks for admin rights with fltmc, relaunches itself elevated through
        // PowerShell if that fails, then stops four named pools with appcmd.
        string batchContent = "@echo off\r\n" +
                              "                            :: Eleva para administrador se necessário\r\n" +
                              "                            fltmc >nul 2>&1 || (\r\n" +
                              "                                powershell -Command \"Start-Process '%~f0' -Verb runAs\"\r\n" +
                              "                                exit /b\r\n" +
                              "                            )\r\n" +
                              "\r\n" +
                              "                            echo Parando pools do IIS...\r\n" +
                              "\r\n" +
                              "                            %windir%\\system32\\inetsrv\\appcmd stop apppool /apppool.name:\"smart.api\"\r\n" +
                              "                            %windir%\\system32\\inetsrv\\appcmd stop apppool /apppool.name:\"smart.autenticacao\"\r\n" +
                              "                            %windir%\\system32\\inetsrv\\appcmd stop apppool /apppool.name:\"smart.gateway\"\r\n" +
                              "                            %windir%\\system32\\inetsrv\\appcmd stop apppool /apppool.name:\"smart.front\"\r\n" +
                              "\r\n" +
                              "                            ";

        // The file name is fixed, so each run overwrites the previous script.
        string tempPath = Path.Combine(Path.GetTempPath(), "stop_pools.cmd");
        File.WriteAllText(tempPath, batchContent);

        // ShellExecute is needed for the runas verb, which shows the elevation prompt.
        var psi = new System.Diagnostics.ProcessStartInfo
        {
            FileName = tempPath,
            UseShellExecute = true,
            Verb = "runas",
            WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal
        };

        try
        {
            // If the user declines the elevation prompt, Start throws and the catch below handles
            // it.
            System.Diagnostics.Process.Start(psi);
        }
        catch (Exception ex)
        {
            // Only launch errors reach this point; errors inside the script, such as a missing
            // pool, show only in its console window.
            MessageBox.Show("Erro ao tentar parar os pools do IIS: " + ex.Message);
        }
    }
}
