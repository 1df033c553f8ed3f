/*
 * Requests suspension of items under one APM, identified by patient, stay, APM and provider, with
 * an optional justification.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.Prescricao;

public class DTOSuspenderPrescricao
{
    public int PacReg { get; set; }
    public short HspNum { get; set; }
    public short ApmNum { get; set; }
    public int PsvCod { get; set; }
    public string? Justificativa { get; set; }
    /// <summary>
    /// Itens starts empty and is non-null unless it is replaced.
    /// </summary>
    public List<DTOPscChaveSuspensao> Itens { get; set; } = new();
}

public class DTOPscChaveSuspensao
{
    public short PscNum { get; set; }
    public short PscAsc { get; set; }
    public short? PscApm { get; set; }
}
