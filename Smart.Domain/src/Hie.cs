/*
 * Holds a non-nullable start DateTime and a nullable end, with no check between them.
 */
using System;

namespace Smart.Domain.Entities;

public class Hie
{
    public DateTime HieDthrIni { get; set; }

    public DateTime? HieDthrFim { get; set; }

    public string HieProc { get; set; }

    public int HiePacReg { get; set; }

    public int HieEmpCod { get; set; }
}
