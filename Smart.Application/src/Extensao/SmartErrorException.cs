/*
 * Exception type that adds nothing to Exception; its two constructors pass a message, and
 * optionally an inner exception, to the base.
 */
using System;
using Smart.Util;

namespace Smart.Application.Extensao
{
    public class SmartErrorException : Exception
    {
        public SmartErrorException(string message)
            : base(message)
        {
        }

        public SmartErrorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
