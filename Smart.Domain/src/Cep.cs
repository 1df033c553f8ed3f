/*
 * Holds seven nullable fields, five int? and two DateTime?, with no logic.
 */
namespace Smart.Domain.Entities;

public class Cep
{
    public int? CepPacReg { get; set; }
    public DateTime? CepDthrCir { get; set; }
    public int? CepCirCod { get; set; }
    public int? CepPsvCod { get; set; }
    public DateTime? CepDthrFim { get; set; }
    public int? CepStatusCC { get; set; }
    public int? CepNum { get; set; }
}
