/*
 * Single-letter code and name pairs; ObterTodos builds a fresh list of the 22 fixed entries in the
 * order they are added.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Application.DTO.RegistroClinico;

public partial class DTOTipoEspecialidade
{
    [Required]
    public string Codigo { get; set; }
    public string? Nome { get; set; }

    public static List<DTOTipoEspecialidade> ObterTodos()
    {
        // Capacity 22 equals the number of Add calls, so the list never resizes; adding another
        // entry still works but makes it grow.
        var lista = new List<DTOTipoEspecialidade>(22);

        // Local helper that writes into lista through the two-argument constructor, so each code
        // appears once in every returned list.
        void Add(string codigo, string nome) => lista.Add(new DTOTipoEspecialidade(codigo, nome));

        Add("M", "Médico");
        Add("F", "Fisioterapeuta");
        Add("R", "Requisitante");
        Add("P", "Psicólogo");
        Add("D", "Odontólogo");
        Add("N", "Nutricionista");
        Add("O", "Outros");
        Add("V", "Veterinário");
        Add("B", "Bioquímico");
        Add("U", "Farmacêutico");
        Add("H", "Biomédico");
        Add("L", "Biólogo");
        Add("Q", "Químico");
        Add("I", "Inativo");
        Add("E", "Enfermeiro(a)");
        Add("T", "Musicoterapeuta");
        Add("A", "Assist. Social");
        Add("G", "Fonoaudiólogo");
        Add("S", "Residente");
        Add("C", "Citotécnico");
        Add("X", "Técnico");
        Add("J", "Flebotonista");

        return lista;
    }
}
