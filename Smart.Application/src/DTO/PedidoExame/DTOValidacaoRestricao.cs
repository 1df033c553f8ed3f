using Smart.Util;

namespace Smart.Application.DTO.PedidoExame;

/// <summary>
/// ExmNome has no initializer and stays null until it is assigned.
/// </summary>
public sealed class DTOItemExameAlternativo
{
    /// <summary>Código do exame alternativo (EXM_COD no SMARTPAC).</summary>
    public decimal ExmCod { get; set; }

    /// <summary>Nome do exame alternativo.</summary>
    public string ExmNome { get; set; }
}

/// <summary>
/// PermiteAlternar starts true, so a result that never sets it lets the user choose between
/// original and alternative.
/// </summary>
public sealed class DTOValidacaoRestricao
{
    /// <summary>Ação determinada pelo motor de restrições.</summary>
    public AcaoRestricao Acao { get; set; }

    /// <summary>
    /// Mensagem de bloqueio ao usuário em casos de Acao = Bloquear.
    /// Todos os demais resgistros devem trazer mensagem nula ou vazia
    /// </summary>
    public string? Mensagem { get; set; }

    /// <summary>
    /// Exame equivalente oferecido ao usuário para substituição. Preenchido somente quando Acao = Alternativo.
    /// </summary>
    public DTOItemExameAlternativo? ItemAlternativo { get; set; }

    /// <summary>
    /// Indica se o usuário pode escolher entre alternativo e original.
    /// </summary>
    public bool PermiteAlternar { get; set; } = true;
}
