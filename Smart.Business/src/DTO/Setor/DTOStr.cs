/*
 * Non-nullable code and name pair, where null! leaves the null check to callers.
 */
using Smart.Business.DTO.Icd10;

namespace Smart.Business.DTO.Setor;

public class DTOStr
{
    public string StrCod { get; set; } = null!;

    public string StrNome { get; set; } = null!;
}
