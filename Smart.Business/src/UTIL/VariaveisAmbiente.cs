/*
 * Reads a required setting by environment variable name and throws SmartErrorException, naming the
 * key, when the value is absent or empty.
 */
using Smart.Business.Extensao;
using System.Runtime.InteropServices;

namespace Smart.Business.UTIL;

public static class VariaveisAmbiente
{
    public static string RecuperarInformacao(string chave)
    {
        string retorno = string.Empty;

        // On Windows, a machine-wide value takes precedence over process and user ones; elsewhere
        // process is tried first, then user.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            retorno = Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.Machine)
                         ?? Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.Process)
                         ?? Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.User);
        }
        else
        {
            retorno = Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.Process)
                         ?? Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.User);
        }

        if (string.IsNullOrEmpty(retorno))
        {
            throw new SmartErrorException($"Erro: Variável de ambiente {chave} não encontrada.");
        }

        return retorno;
    }
}
