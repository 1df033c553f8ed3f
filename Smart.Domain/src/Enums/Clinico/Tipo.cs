namespace Smart.Domain.Enums.Clinico;

/// <summary>
/// Tipo de um alerta do paciente, pelo TAP_TIPO do seu tipo (A = alergia, I = intolerância).
/// </summary>
public enum Tipo
{
    Alergia,
    Intolerancia
}
