/*
 * Carries the HostCod used to confirm a session, plus an optional GrpCod.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Application.DTO.Auth;

public class DTOConfirmarSessaoRequest
{
    public string? GrpCod { get; set; }

    public string HostCod { get; set; }
}
