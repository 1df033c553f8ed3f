/*
 * Describes a form as a title, CSS and a list of DatawindowField entries. DatawindowFieldComparer
 * treats two fields as the same when their Name and Type both match, so it can be passed to
 * Distinct or used in a HashSet.
 */
using Smart.Business.DTO.Descritor;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.WebDatawindow;

public class DTOWebDw
{

    public string? smkTipo { get; set; }
    public string? smkCod { get; set; }
    public string? smkIndSigiloso { get; set; }
    public string? formularioTitulo { get; set; }
    public string? css { get; set; }
    public List<DatawindowField>? fields { get; set; }

}

public class DatawindowField
{
    public string? Type { get; set; }
    public string? Name { get; set; }
    public string? Style { get; set; }
    public string? Rows { get; set; }
    public string? ImgBase64 { get; set; }
    public List<string>? Options { get; set; }
    public string? Class { get; set; }
    public DTOAtributosDescritor? atrSmk { get; set; }
}

public class DatawindowFieldComparer : IEqualityComparer<DatawindowField>
{
    public bool Equals(DatawindowField? x, DatawindowField? y)
    {
        if (x == null || y == null)
        {
            return false;
        }
        // Only Name and Type are compared, so fields that differ only in Style, Options or atrSmk
        // count as equal.
        return x.Name == y.Name && x.Type == y.Type;
    }

    public int GetHashCode(DatawindowField obj)
    {
        // Hashes exactly the two properties that Equals compares, so equal fields share a hash.
        // For example, two fields with Name "a" and Type "text" hash the same whatever their Style
        // is.
        return HashCode.Combine(obj.Name, obj.Type);
    }
}
