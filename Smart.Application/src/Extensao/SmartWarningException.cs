/*
 * Exception subclass whose only constructor passes mensagem to the base; it adds no state.
 */
using System;
using Smart.Util;

namespace Smart.Application.Extensao
{
    public class SmartWarningException : Exception
    {
        public SmartWarningException(string mensagem)
            : base(mensagem)
        {
        }
    }
}
