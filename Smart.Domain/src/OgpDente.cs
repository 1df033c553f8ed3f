/*
 * Pairs an OgpId with an OgpDenteCod as two plain ints, with no navigation properties.
 */
namespace Smart.Domain.Entities;

public partial class OgpDente
{
    public int OgpId { get; set; }

    public int OgpDenteCod { get; set; }
}
