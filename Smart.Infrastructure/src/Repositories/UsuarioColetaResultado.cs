namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Linha da consulta dos usuários de coleta (coluna Nome).
/// </summary>
public class UsuarioColetaResultado
{
    public string Nome { get; set; }
}
