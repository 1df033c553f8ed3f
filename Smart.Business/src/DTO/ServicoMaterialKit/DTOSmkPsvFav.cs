/*
 * Links a PsvCod to one Smk by code and type, and all three are optional.
 */
using Smart.Business.DTO.Icd10;

namespace Smart.Business.DTO.ServicoMaterialKit;

public class DTOSmkPsvFav
{ 
    public int? PsvCod { get; set; }

    public string? SmkCod { get; set; }

    public string? SmkTipo { get; set; }
}
