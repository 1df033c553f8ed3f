/*
 * Pairs a Str code and name with the day count NumDiasVal, which defaults to 0.
 */
using Smart.Business.DTO.Imovel;
using Smart.Data.Entidades;

namespace Smart.Business.DTO.Recepcao;

public class DTOStrVal
{
    public string? StrCod { get; set; }

    public int NumDiasVal { get; set; }

    public string? StrNome { get; set; }
}
