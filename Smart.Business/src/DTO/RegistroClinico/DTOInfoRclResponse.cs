using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;

///<summary>DTO para obter as informações de campos de um Rcl efetuada apartir de um rcl passado por parametro</summary>
public class DTOInfoRclResponse
{
    /// <summary>
    /// Field name to value. Null means no values were returned.
    /// </summary>
    public Dictionary<string,string>? valores { get; set; }
    public string? rtf { get; set; }
}
