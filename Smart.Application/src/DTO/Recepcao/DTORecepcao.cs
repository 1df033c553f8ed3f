/*
 * Two code-and-name pairs for Str entries; DTOStrVal adds NumDiasVal, an int that reads 0 when
 * unset.
 */
namespace Smart.Application.DTO.Recepcao;

public class DTORecepcao
{
   public string StrCod { get; set; }
   public string StrNome { get; set; }
}

public class DTOStrVal
{
    public string StrCod { get; set; }
    public int NumDiasVal { get; set; }
    public string StrNome { get; set; }
}
