/*
 * Exception subclass whose only constructor passes mensagem to the base; it adds no state.
 */
using System;
using Smart.Util;

namespace Smart.Application.Extensao
{
    public class SmartErrorImportantException : Exception
    {
        public SmartErrorImportantException(string mensagem)
            : base(mensagem)
        {
        }
    }
}
