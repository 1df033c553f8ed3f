namespace Smart.Domain.Entities.Api;

/// <summary>
/// Body of an API answer that carries a message (the lab-partner endpoints answer their errors with it).
/// </summary>
public class BaseRet<T>
{
    public BaseRet(string mensagem)
    {
        Mensagem = mensagem;
    }

    public string Mensagem { get; set; }
}
