/*
 * Holds one Uaf row tying an Fnc to a Usr through the codes UafFncCod and UafUsrLogin, with
 * optional validity dates and a navigation property to each side.
 */
using System;

namespace Smart.Database.Models;

public class Uaf
{
    public string UafFncCod { get; set; } = null!;

    public string UafUsrLogin { get; set; } = null!;

    public string UafIndAcesso { get; set; } = null!;

    public DateTime? UafDtIniVigencia { get; set; }

    public DateTime? UafDtFimVigencia { get; set; }

    public string? UafUsrDelegante { get; set; }

    public string? UafUtc { get; set; }

    public string? UafIndVerao { get; set; }

    public virtual Fnc UafFncCodNavigation { get; set; } = null!;

    public virtual Usr UafUsrLoginNavigation { get; set; } = null!;
}
