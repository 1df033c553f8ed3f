/*
 * Catches any exception thrown further down the pipeline and turns it into a response. Types
 * listed in _knownErrors get their mapped status and a small JSON body. SmartIntegracaoException
 * is passed on to TratarErroMiddlewareAsync. Anything else is logged, reported with the combined
 * inner messages and a capped stack trace, and answered with status 491.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Smart.Api.Constante;
using Smart.Api.Extensoes;
using Smart.Business.Extensao;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Smart.Api.Middleware
{
    public class ExceptionHandlingMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<ExceptionHandlingMiddleware> _logger;

        /// <summary>
        /// Lookup uses the exact runtime type, so a subclass of one of these exceptions does not
        /// match and falls through to the later branches.
        /// </summary>
        private static readonly Dictionary<Type, int> _knownErrors = new()
        {
            { typeof(SmartWarningException), 490 },
            { typeof(SmartErrorException), 491 },
            { typeof(SmartErrorImportantException), 499 },
            { typeof(SmartUnauthorizedException), (int)HttpStatusCode.Unauthorized }
        };

        public ExceptionHandlingMiddleware(RequestDelegate next, ILogger<ExceptionHandlingMiddleware> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await _next(context);
            }
            catch (Exception ex)
            {
                // Branch order matters: exact known types first, then integration errors, then
                // everything else.
                if (TryHandleKnownError(context, ex, out var task))
                {
                    await task;
                    return;
                }

                // No status code or body is set in this class for integration errors; the response
                // depends on TratarErroMiddlewareAsync.
                if (ex is SmartIntegracaoException integracaoEx)
                {
                    await context.TratarErroMiddlewareAsync(
                        Informacoes.Sistema,
                        integracaoEx.Message,
                        integracaoEx.StackTrace);
                    return;
                }

                await HandleUnexpectedErrorAsync(context, ex);
            }
        }

        private static bool TryHandleKnownError(HttpContext context, Exception ex, out Task task)
        {
            if (_knownErrors.TryGetValue(ex.GetType(), out var statusCode))
            {
                task = HandleKnownErrorAsync(context, statusCode, ex.Message);
                return true;
            }

            task = Task.CompletedTask;
            return false;
        }

        private static async Task HandleKnownErrorAsync(HttpContext context, int statusCode, string message)
        {
            context.Response.StatusCode = statusCode;

            // Every known-error body has the same shape, for example
            // {"mensagem":"...","controle":1001}.
            await context.Response.WriteAsJsonAsync(new
            {
                mensagem = message,
                controle = 1001
            });
        }

        private async Task HandleUnexpectedErrorAsync(HttpContext context, Exception ex)
        {
            // A failure while logging, reporting or writing the response is caught and only
            // logged, so this path lets no exception out of the middleware.
            try
            {
                // 🔥 MUITO IMPORTANTE EM PROD
                if (ex is OutOfMemoryException)
                {
                    // GC.GetTotalMemory(false) reads the current heap estimate without forcing a
                    // collection.
                    _logger.LogError(ex,
                        "FATAL: OutOfMemoryException detectada! Memória total em uso: {TotalMemory} bytes.",
                        GC.GetTotalMemory(false));
                }

                _logger.LogError(ex,
                    "Uma exceção ocorreu. Request Path: {Path}",
                    context.Request.Path);

                string finalMessage = BuildExceptionMessage(ex);
                string stackTrace = BuildStackTrace(ex);

                await context.TratarErroMiddlewareAsync(
                    Informacoes.Sistema,
                    finalMessage,
                    stackTrace);

                context.Response.StatusCode = 491;

                // Title carries the same combined message that was passed to
                // TratarErroMiddlewareAsync.
                await context.Response.WriteAsJsonAsync(new
                {
                    mensagem = "Ocorreu um erro inesperado, consulte os logs.",
                    Title = finalMessage
                });
            }
            catch (Exception tratamentoEx)
            {
                _logger.LogError(tratamentoEx, "Erro ao tratar exception");
            }
        }

        /// <summary>
        /// Walks the InnerException chain and puts each message in front, so the innermost comes
        /// first: an outer "A" wrapping an inner "B" gives "B A ".
        /// </summary>
        private static string BuildExceptionMessage(Exception ex)
        {
            var sb = new StringBuilder();

            var current = ex;

            while (current != null)
            {
                sb.Insert(0, current.Message + " ");
                current = current.InnerException;
            }

            var message = sb.ToString();

            // evita mensagem absurda
            if (message.Length > 1000)
            {
                // Keeps the first 1000 characters and appends a marker, so the result can run
                // slightly past 1000 characters.
                message = message.Substring(0, 1000) + "... (mensagem truncada)";
            }

            return message;
        }

        private static string BuildStackTrace(Exception ex)
        {
            // Only the outer exception's stack trace is used. A missing trace becomes "N/A", and
            // longer traces are cut at 4000 characters with no marker.
            var trace = ex.StackTrace ?? "N/A";

            // evita gigantesco
            if (trace.Length > 4000)
            {
                trace = trace.Substring(0, 4000);
            }

            return trace;
        }
    }
}
