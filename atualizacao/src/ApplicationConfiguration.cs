namespace atualizacao
{
    /// <summary>
    ///  Bootstrap the application configuration, as the Windows Forms SDK generates it.
    /// </summary>
    internal static partial class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
