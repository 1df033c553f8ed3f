namespace Smart.Application.DTO.Prescricao;

/// <summary>
/// The three fields together identify one prescription record: patient, admission and sequence.
/// </summary>
public class DTOInvalidarAssinatura
{
    /// <summary>
    /// Registro unico paciente (PAC_REG)
    /// </summary>
    public int ApmPac { get; set; }

    /// <summary>
    /// Numero internacao (HSP_NUM)
    /// </summary>
    public short ApmHsp { get; set; }

    /// <summary>
    /// Seqencial do registro de receita (APM_NUM)
    /// </summary>
    public short ApmNum { get; set; }
}
