/*
 * Code and description pair, both held as plain strings.
 */
namespace Smart.Domain.Entities;

public class Let
{
    public string LetCod { get; set; }
    public string LetDescr { get; set; }
}
