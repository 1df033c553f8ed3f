/*
 * Three strings, MoviCod, MoviNom and MoviNomGen, with no logic.
 */
namespace Smart.Domain.Entities;

public class Movi
{
    public string MoviCod { get; set; }
    public string MoviNom { get; set; }
    public string MoviNomGen { get; set; }
}
