/*
 * Exception that carries only a message, so handlers can catch this category separately.
 */
namespace Smart.Business.Extensao;

public class SmartUnauthorizedException(string mensagem) : Exception(mensagem)
{
}
