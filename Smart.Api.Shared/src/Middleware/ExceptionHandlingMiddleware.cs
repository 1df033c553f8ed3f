/*
 * Wraps the rest of the pipeline and turns exceptions into HTTP responses. Invoke first tries the
 * exact-type table of known errors, sends SmartIntegracaoException to TratarErroMiddlewareAsync,
 * and hands anything else to HandleUnexpectedErrorAsync. That method logs the error, records it
 * through TratarErroMiddlewareAsync, and answers with status 491 and a JSON body.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Smart.Application.Constantes;
using Smart.Application.Extensao;
using Smart.Api.Shared.Extensoes;


namespace Smart.Api.Shared.Middleware;

public class ExceptionHandlingMiddleware
{
    private readonly RequestDelegate _next;
    private readonly ILogger<ExceptionHandlingMiddleware> _logger;

    // Dicionário para mapear determinados erros a StatusCodes específicos
    static readonly Dictionary<Type, int> _knownErrors = new()
    {
        { typeof(SmartWarningException), 490 },
        { typeof(SmartErrorException), 491 },
        { typeof(SmartErrorImportantException), 499 },
        { typeof(SmartUnauthorizedException), StatusCodes.Status401Unauthorized }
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
            // Only the unexpected-error branch guards its own failures; an exception thrown while
            // writing a known-error or integration response escapes this middleware.
            if (TryHandleKnownError(context, ex, out var task))
                await task;

            else if (ex is SmartIntegracaoException smartIntegracaoException)
                await context.TratarErroMiddlewareAsync(Informacoes.Sistema, smartIntegracaoException.Message, smartIntegracaoException.StackTrace);
            else
                await HandleUnexpectedErrorAsync(context, ex);
        }
    }

    private static bool TryHandleKnownError(HttpContext context, Exception ex, out Task task)
    {
        // The lookup uses the exact runtime type, so a subclass of a mapped exception does not
        // match and falls through to the other branches.
        if (_knownErrors.TryGetValue(ex.GetType(), out int statusCode))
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
        // Known errors answer with their mapped status (490, 491, 499 or 401) and a body that
        // holds the message and the fixed Codigo 1001.
        await context.Response.WriteAsJsonAsync(new { Aviso = message, Codigo = 1001 });
    }

    private async Task HandleUnexpectedErrorAsync(HttpContext context, Exception ex)
    {
        try
        {
            // An out-of-memory condition gets an extra log entry with the managed heap size before
            // the general entry.
            if (ex is OutOfMemoryException)
            {
                _logger.LogError(ex,
                    "FATAL: OutOfMemoryException detectada! Memória total em uso: {TotalMemory} bytes.",
                    GC.GetTotalMemory(false));
            }

            _logger.LogError(ex, "Uma exceção ocorreu. Request Path: {Path}", context.Request.Path);

            var finalMessage = BuildExceptionMessage(ex);
            var stackTraceResumo = BuildStackTrace(ex);

            await context.TratarErroMiddlewareAsync(Informacoes.Sistema, finalMessage, stackTraceResumo);

            // Status 491 is set after TratarErroMiddlewareAsync runs; an exception from either
            // step is caught below and only logged.
            context.Response.StatusCode = 491;
            await context.Response.WriteAsJsonAsync(new
            {
                Aviso = "Ocorreu um erro inesperado, consulte os logs.",
                Erro = finalMessage
            });
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Erro ao tratar exception");
        }
    }

    private static string BuildExceptionMessage(Exception ex)
    {
        var sbErros = new System.Text.StringBuilder();
        var currentEx = ex;
        // Inserting each message at the front puts the innermost exception first: an outer "A"
        // wrapping an inner "B" gives "B A ".
        while (currentEx != null)
        {
            sbErros.Insert(0, $"{currentEx.Message} ");
            currentEx = currentEx.InnerException;
        }

        var finalMessage = sbErros.ToString();
        // The first 1000 characters are kept and a truncation marker is appended, so the result
        // can be longer than 1000 characters.
        if (finalMessage.Length > 1000)
            finalMessage = finalMessage[..1000] + "... (mensagem truncada)";

        return finalMessage;
    }

    private static string BuildStackTrace(Exception ex)
    {
        // Only the outermost exception's stack trace is used, capped at 4000 characters, with
        // "N/A" when there is none.
        var stackTraceResumo = ex.StackTrace ?? "N/A";

        if (stackTraceResumo.Length > 4000)
            stackTraceResumo = stackTraceResumo[..4000];

        return stackTraceResumo;
    }
}
