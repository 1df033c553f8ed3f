/*
 * Holds one flat record with no logic. PexRclPexPac and PexRclPexDthr share types with Pex's
 * PexPac and PexDthr, and PexExsItemId defaults to 0.
 */
using System;

namespace Smart.Domain.Entities;

public class PexRcl
{
    public int PexRclId { get; set; }

    public int PexRclPexPac { get; set; }

    public DateTime PexRclPexDthr { get; set; }

    public string PexRclRclCod { get; set; }

    public string PexRclRclTpcod { get; set; }

    public DateTime PexRclRclDthr { get; set; }

    public int PexExsItemId { get; set; }
}
