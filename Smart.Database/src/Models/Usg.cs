/*
 * Holds one Usg row tying a Usr to a Grp, plus a second, optional Usr reference through
 * UsgUsrLoginReg. Because Usr is referenced twice, each reference has its own navigation property.
 */
using System;

namespace Smart.Database.Models;

public class Usg
{
    public string UsgUsrLogin { get; set; } = null!;

    public string UsgGrpCod { get; set; } = null!;

    public DateTime UsgDthrReg { get; set; }

    public string? UsgUsrLoginReg { get; set; }

    public string? UsgNivel { get; set; }

    public DateTime? UsgDtFimVigencia { get; set; }

    public DateTime? UsgDtIniVigencia { get; set; }

    public string? UsgUsrDelegante { get; set; }

    public virtual Grp UsgGrpCodNavigation { get; set; } = null!;

    public virtual Usr UsgUsrLoginNavigation { get; set; } = null!;

    public virtual Usr? UsgUsrLoginRegNavigation { get; set; }
}
