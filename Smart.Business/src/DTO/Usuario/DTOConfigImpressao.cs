/*
 * Four optional string settings. Nothing here restricts their values, so consumers must interpret
 * them.
 */
using Smart.Business.DTO.Mnemonico;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.Usuario;

public class DTOConfigImpressao
{
    public string? configSeparaIntExt { get; set; }

    public string? configPedInt { get; set; }

    public string? configPedExt { get; set; }

    public string? configSeparaTipo { get; set; }
}
