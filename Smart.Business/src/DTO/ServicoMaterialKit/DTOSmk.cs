/*
 * Identifies one Smk by type and code, with its label, name and smkIndSigiloso value as strings.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.ServicoMaterialKit;

public class DTOSmk
{
    public string? smkTipo { get; set; }
    public string? smkCod { get; set; }

    public string? smkRot { get; set; }
    public string? smkNome { get; set; }
    
    public string? smkIndSigiloso { get; set; }
}
