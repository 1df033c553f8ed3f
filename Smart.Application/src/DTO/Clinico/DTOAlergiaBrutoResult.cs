/*
 * One flat row of an allergy with its patient (registro, name, sex, birth date, age) and doctor;
 * the dates and CidCodigo are nullable, while PacIdade defaults to 0.
 */
namespace Smart.Application.DTO.Clinico;

public class DTOAlergiaBrutoResult
{
    public string PacRegistro { get; set; }
    public string PacNome { get; set; }
    public string PacSexo { get; set; }
    public DateTime? PacDataNascimentoCompleta { get; set; }
    public int PacIdade { get; set; }
    public string AlergiaDescricao { get; set; }
    public DateTime? AlergiaData { get; set; }
    public int? CidCodigo { get; set; }
    public string RegistroMedico { get; set; }
    public string Medico { get; set; }
    public string MedClassificacao { get; set; }
}
