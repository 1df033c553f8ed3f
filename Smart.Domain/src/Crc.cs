/*
 * Record of an int, four strings and one DateTime; nullable checks are off, so the strings may be
 * null without warnings.
 */
#nullable disable
using System;

namespace Smart.Domain.Entities;

public class Crc
{
    public int CrcId { get; set; }

    public string CrcHash { get; set; }

    public string CrcCommonName { get; set; }

    public string CrcCommonNameEmissor { get; set; }

    public DateTime CrcDthrReg { get; set; }

    public string CrcUsrLoginReg { get; set; }
}
