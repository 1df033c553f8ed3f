/*
 * Keeps one record's values as auto-properties with public setters and no validation, so nothing
 * relates the two timestamps to each other or checks the nullable ints.
 */
using System;

namespace Smart.Domain.Entities;

public class GrWeb
{
    public string GrWebServerName { get; set; }

    public string GrWebSessionId { get; set; }

    public string GrWebUsrLogin { get; set; }

    public DateTime GrWebDthrReg { get; set; }

    public DateTime GrWebDthrLastAction { get; set; }

    public string? GrWebRemoteAddr { get; set; }

    /// <summary>
    /// This is a nullable int, so null and 0 are separate states, and a caller must check both.
    /// </summary>
    public int? GrWebSessionTimeout { get; set; }

    public int? GrWebW3wpPid { get; set; }

    public int? GrWebGrSesId { get; set; }
}
