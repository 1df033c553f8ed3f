/*
 * Filter for searching the Rcl entries of one patient. Only rclPac is required, and every other
 * criterion is optional.
 */
using Smart.Business.DTO.Icd10;

namespace Smart.Business.DTO.RegistroClinico;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

public class DTORclFiltro
{
    [Required]
    public int rclPac { get; set; }
    public string? rclTpCod { get; set; }
    public string? rclCod { get; set; }
    /// <summary>
    /// The two bounds are nullable and can each be omitted on their own.
    /// </summary>
    public DateTime? rclDthrInicio { get; set; }
    public DateTime? rclDthrFim { get; set; }
    /// <summary>
    /// These lists start empty instead of null, so consumers can iterate them without null checks.
    /// An empty list means no values were given for that criterion.
    /// </summary>
    public List<string> TipoServReg { get; set; } = new List<string>();
    public List<DTOTipoClassificacao> TipoClassificacao { get; set; } = new List<DTOTipoClassificacao>();
    public List<DTOTipoServico> TipoServico { get; set; } = new List<DTOTipoServico>();
    public List<DTOTipoEspecialidade> TipoEspecialidade { get; set; } = new List<DTOTipoEspecialidade>();
    public List<DTORegistroPrestador> Prestador { get; set; } = new List<DTORegistroPrestador>();
}
