/*
 * Holds process-wide static strings for the version, system and module. Any code can reassign them
 * through the setters, and every later reader sees the change.
 */
namespace Smart.Application.Constantes
{
    public class Informacoes
    {
        static string _versao = "26.1.03";
        static string _sistema = "PEP SMART";
        static string _modulo = "PEPSMART";

        public static string Versao { get => _versao; set => _versao = value; }
        public static string Sistema { get => _sistema; set => _sistema = value; }
        public static string Modulo { get => _modulo; set => _modulo = value; }


    }
}
