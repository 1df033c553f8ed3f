/*
 * Plain Err record with no behaviour. Every string is non-nullable but initialised with null!, so
 * each one holds null until the creator assigns it.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Err
{
    public int ErrSeq { get; set; }

    public int ErrNumero { get; set; }

    public string ErrMensagem { get; set; } = null!;

    public DateTime ErrDthr { get; set; }

    public string ErrAplic { get; set; } = null!;

    public string ErrUsrSmart { get; set; } = null!;

    public string ErrComputador { get; set; } = null!;

    public string ErrVersao { get; set; } = null!;

    public string ErrMsgLonga { get; set; } = null!;
}
