/*
 * Groups kit items under an Smk code and name. All three members start non-null, with Itens as an
 * empty list.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.Opme;

public class DTOOpmeKit
{
    public string SmkCod { get; set; } = string.Empty;
    public string SmkNome { get; set; } = string.Empty;
    public List<DTOOpmeKitItem> Itens { get; set; } = new();
}
