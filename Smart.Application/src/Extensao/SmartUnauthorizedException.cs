/*
 * Exception subclass whose only constructor passes mensagem to the base; it adds no state.
 */
using System;
using Smart.Util;

namespace Smart.Application.Extensao
{
    public class SmartUnauthorizedException : Exception
    {
        public SmartUnauthorizedException(string mensagem)
            : base(mensagem)
        {
        }
    }
}
