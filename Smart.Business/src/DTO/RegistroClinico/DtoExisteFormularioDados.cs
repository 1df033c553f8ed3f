/*
 * Holds two parallel sets of existence flag, timestamp, psv code and status, and the second set
 * carries a Psv suffix. Unset timestamps read as DateTime.MinValue.
 */
using Smart.Business.DTO.Usuario;
using System;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;
using System;
using System.ComponentModel.DataAnnotations;

public class DtoExisteFormularioDados
{
    public bool existe { get; set; }
    public DateTime rclDthr { get; set; }
    public int psv { get; set; }
    public string status { get; set; }
    public bool existePsv { get; set; }
    public DateTime rclDthrPsv { get; set; }
    public int psvPsv { get; set; }
    public string statusPsv { get; set; }
    
}
