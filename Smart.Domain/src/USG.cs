/*
 * Holds one mutable record that refers to Usr twice, through UsgUsrLogin and through
 * UsgUsrLoginReg, and to a Grp through UsgGrpCod. Usr keeps a separate Usg collection for each of
 * these two references.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Usg
{
    public string UsgUsrLogin { get; set; } = null!;

    public string UsgGrpCod { get; set; } = null!;

    public DateTime UsgDthrReg { get; set; }

    public string UsgUsrLoginReg { get; set; } = null!;

    public string UsgNivel { get; set; } = null!;

    public DateTime? UsgDtFimVigencia { get; set; }

    public DateTime? UsgDtIniVigencia { get; set; }

    public string? UsgUsrDelegante { get; set; }

    public virtual Grp UsgGrpCodNavigation { get; set; } = null!;

    public virtual Usr UsgUsrLoginNavigation { get; set; } = null!;

    public virtual Usr UsgUsrLoginRegNavigation { get; set; } = null!;
}
