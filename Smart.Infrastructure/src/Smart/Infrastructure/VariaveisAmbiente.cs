/*
 * Reads a required setting from environment variables and throws SmartErrorException when it is
 * absent or empty.
 */
using System.Runtime.InteropServices;
using Smart.Application.Extensao;


namespace Smart.Infrastructure
{
    public static class VariaveisAmbiente
    {
        public static string RecuperarInformacao(string chave)
        {
            string valor = string.Empty;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // On Windows the machine value wins over process and user; the ?? chain falls
                // through only on null, so a variable set to an empty string at machine level
                // stops the search and then throws below.
                valor = Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.Machine) ??
                        Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.Process) ??
                        Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.User);
            }
            else
            {
                valor = Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.Process) ??
                        Environment.GetEnvironmentVariable(chave, EnvironmentVariableTarget.User);
            }           

            if (string.IsNullOrEmpty(valor))
            {
                throw new SmartErrorException($"Erro: Variável de ambiente {chave} não encontrada.");
            }

            return valor;
        }
    }
}
