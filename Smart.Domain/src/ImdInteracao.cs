/*
 * Flat record made only of strings: four ImdBulInt values, each paired by number with an
 * ImdObsBulInt note, then the original and interaction names, and the type, note, risk grade and
 * risk action texts. No field is parsed or checked.
 */
namespace Smart.Domain.Entities;

public class ImdInteracao
{
    public string ImdBulInt1 { get; set; }
    public string ImdBulInt2 { get; set; }
    public string ImdBulInt3 { get; set; }
    public string ImdBulInt4 { get; set; }
    public string ImdObsBulInt1 { get; set; }
    public string ImdObsBulInt2 { get; set; }
    public string ImdObsBulInt3 { get; set; }
    public string ImdObsBulInt4 { get; set; }
    public string BulNomeInteracao { get; set; }
    public string PatNomeOrig { get; set; }
    public string PatNomeInteracao { get; set; }
    public string ImdTipo { get; set; }
    public string ImdObs { get; set; }
    public string ImdGrauRisco { get; set; }
    public string ImdAcaoRisco { get; set; }
}
