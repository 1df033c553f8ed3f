/*
 * Holds one record's values as auto-properties with no behaviour. Only the first of the three
 * short properties is non-nullable.
 */
namespace Smart.Domain.Entities;

public class Hab
{
    public int HabMed { get; set; }

    public string HabTpctf { get; set; }

    public string HabCtf { get; set; }

    /// <summary>
    /// A short holds -32768 to 32767. HabInt2 and HabInt3 are short?, so they can also be null, and
    /// null means something different from 0.
    /// </summary>
    public short HabInt1 { get; set; }

    public short? HabInt2 { get; set; }

    public short? HabInt3 { get; set; }

    public string? HabTipo { get; set; }

    public string? HabMesclarSuperior { get; set; }

    public string? HabTipoGrade { get; set; }

    public string? HabListaEscopo { get; set; }

    public string? HabIndAgdWeb { get; set; }

    public string? HabUtc { get; set; }

    public string? HabIndVerao { get; set; }

    public string? HabDescrGrupo { get; set; }
}
