/*
 * Returns the patient, code, timestamp and status of a saved atestado, with an optional TipoCodigo
 * and a FoiAtualizado flag.
 */
using System;

namespace Smart.Application.DTO.Atestado;

public class DTOAtestadoResponse
{
    public int Paciente { get; set; }
    public string? TipoCodigo { get; set; }
    public string Codigo { get; set; } = null!;
    public DateTime DataHora { get; set; }
    public string Status { get; set; } = null!;
    public bool FoiAtualizado { get; set; }
}
