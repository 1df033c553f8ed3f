/*
 * Code and name pair for a specialty type, together with a fixed catalogue of these pairs.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;

public partial class DTOTipoEspecialidade
{
    [Required]
    public string Codigo { get; set; } = null!;

    public string? Nome { get; set; }

    /// <summary>
    /// Builds a new list on every call, so callers can change it without affecting later calls. It
    /// holds 22 entries with unique single-letter codes, in the order written rather than
    /// alphabetical order. It is internal, so only this assembly can use it.
    /// </summary>
    internal static List<DTOTipoEspecialidade> ObterTodos() => [
        new("M", "Médico"),
        new("F", "Fisioterapeuta"),
        new("R", "Requisitante"),
        new("P", "Psicólogo"),
        new("D", "Odontólogo"),
        new("N", "Nutricionista"),
        new("O", "Outros"),
        new("V", "Veterinário"),
        new("B", "Bioquímico"),
        new("U", "Farmacêutico"),
        new("H", "Biomédico"),
        new("L", "Biólogo"),
        new("Q", "Químico"),
        new("I", "Inativo"),
        new("E", "Enfermeiro(a)"),
        new("T", "Musicoterapeuta"),
        new("A", "Assist. Social"),
        new("G", "Fonoaudiólogo"),
        new("S", "Residente"),
        new("C", "Citotécnico"),
        new("X", "Técnico"),
        new("J", "Flebotonista")
    ];
}
