/*
 * Three-member record. EncLesEncLeId is an int like EncLabExt.EncLeId, and both strings hold null
 * until assigned.
 */
namespace Smart.Domain.Entities;

public partial class EncLabExtSmk
{
    public int EncLesEncLeId { get; set; }

    public string EncLesSmkTipo { get; set; } = null!;

    public string EncLesSmkCod { get; set; } = null!;
}
