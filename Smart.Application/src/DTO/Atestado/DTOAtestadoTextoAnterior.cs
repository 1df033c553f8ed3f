/*
 * Lists an earlier atestado by timestamp, template and status, and RclDthrChave starts as an empty
 * string rather than null.
 */
using System;

namespace Smart.Application.DTO.Atestado;

public class DTOAtestadoTextoAnterior
{
    public DateTime DataHora { get; set; }
    public string TemplateNome { get; set; } = null!;
    public string RclDthrChave { get; set; } = "";
    public string Status { get; set; } = null!;
}
