/*
 * Exception whose one constructor takes both a message and the inner exception and passes them to
 * the base.
 */
using System;
using Smart.Util;

namespace Smart.Application.Extensao
{
    public class SmartIntegracaoException : Exception
    {
        public SmartIntegracaoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
