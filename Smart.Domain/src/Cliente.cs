/*
 * Cliente has an int Id, four required strings, and a collection of ConexaoBanco that starts
 * empty.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class Cliente
{
    public int Id { get; set; }
    public string Nome { get; set; } = null!;
    public string Site { get; set; } = null!;
    /// <summary>
    /// Multiconexao and Ativo are strings rather than bools, so callers have to compare text
    /// values.
    /// </summary>
    public string Multiconexao { get; set; } = null!;
    public string Ativo { get; set; } = null!;

    // Navegação para conexões
    public virtual ICollection<ConexaoBanco> ConexoesBanco { get; set; } = new List<ConexaoBanco>();
}
