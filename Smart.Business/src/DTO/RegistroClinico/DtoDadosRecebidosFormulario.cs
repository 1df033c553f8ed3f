/*
 * Records one field's change as its name together with its before and after text values.
 */
using Smart.Business.DTO.Usuario;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;


public class DtoDadosRecebidosFormulario
{
    public string campo { get; set; }
    public string antes { get; set; }
    public string depois { get; set; }
}
