/*
 * Wraps another exception with a message, and the original is kept as InnerException.
 */
using Newtonsoft.Json;

namespace Smart.Business.Extensao;

public class SmartIntegracaoException : Exception
{
    public SmartIntegracaoException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
