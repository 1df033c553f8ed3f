/*
 * Holds two process-wide strings, version and system name, that any caller can read or overwrite
 * through static properties.
 */
namespace Smart.Api.Constante;

public class Informacoes
{
    private static string _versao = "25.1.02";
    private static string _sistema = "PEP SMART";

    public static string Versao
    {
        // Setting either property changes the value every later reader sees.
        get => _versao;
        set => _versao = value;
    }
    public static string Sistema
    {
        get => _sistema;
        set => _sistema = value;
    }
}
