/*
 * Holds three int keys and two strings. Because the class is internal, it is visible only inside
 * its own assembly.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.Paciente;
 
internal class DTOPacienteClassificacao
{
    public int ClsPPacReg { get; set; }
    public int ClsPCatCod { get; set; }
    public int ClsPClsCod { get; set; }
    public string ClsPTpGrupo { get; set; }
    public string ClsPTpCod { get; set; }
}
