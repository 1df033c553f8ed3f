/*
 * Plain EnvEmail record: an int id, several nullable values, and a required status string that
 * holds null until set.
 */
using System;

namespace Smart.Domain.Entities;

public partial class EnvEmail
{
    public int EnvEmailId { get; set; }

    public int EnvEmailRclPac { get; set; }

    public string? EnvEmailRclTpcod { get; set; }

    public string? EnvEmailRclCod { get; set; }

    public DateTime? EnvEmailRclDthr { get; set; }

    public string? EnvEmailCeeRmdTipo { get; set; }

    public DateTime? EnvEmailRclDthrLib { get; set; }

    /// <summary>
    /// Non-nullable, so a new instance holds default(DateTime), which is DateTime.MinValue, until
    /// it is set. The nullable timestamps above start as null instead.
    /// </summary>
    public DateTime EnvEmailDthr { get; set; }

    public string EnvEmailStatus { get; set; } = null!;

    public string? EnvEmailTo { get; set; }

    public string? EnvEmailSubject { get; set; }

    public string? EnvEmailBody { get; set; }

    public string? EnvEmailLaudo { get; set; }
}
