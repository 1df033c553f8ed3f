/*
 * Holds one mutable record that refers to a Fnc through UafFncCod and to a Usr through
 * UafUsrLogin, each exposed as a virtual navigation property. Usr holds the reverse side in its
 * Uafs collection.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Uaf
{
    public string UafFncCod { get; set; } = null!;

    public string UafUsrLogin { get; set; } = null!;

    public string? UafIndAcesso { get; set; }

    /// <summary>
    /// The start and end dates are both optional, and this class never compares them.
    /// </summary>
    public DateTime? UafDtIniVigencia { get; set; }

    public DateTime? UafDtFimVigencia { get; set; }

    public string? UafUsrDelegante { get; set; }

    public string UafUtc { get; set; } = null!;

    public string UafIndVerao { get; set; } = null!;

    public virtual Fnc UafFncCodNavigation { get; set; } = null!;

    public virtual Usr UafUsrLoginNavigation { get; set; } = null!;
}
