namespace atualizacao
{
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
            // The main form runs the update as it loads and then closes itself, which ends the
            // message loop.
            Application.Run(new frm_principal());
        }
    }
}
