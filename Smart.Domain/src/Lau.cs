/*
 * Four strings, LauUsrLogin, LauUsrNome, LauObm and LauObs, none parsed.
 */
namespace Smart.Domain.Entities;

public class Lau
{
    public string LauUsrLogin { get; set; }
    public string LauObm { get; set; }
    public string LauObs { get; set; }
    public string LauUsrNome { get; set; }
}
