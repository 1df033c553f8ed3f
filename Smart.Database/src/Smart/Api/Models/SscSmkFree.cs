/*
 * Data holder with two string keys, two required short values and two nullable numeric values.
 */
namespace Smart.Api.Models
{
    public class SscSmkFree
    {
        public string SmkTipo { get; set; }
        public string SmkCod { get; set; }
        public short SmkQtdFree { get; set; }
        public short SmkPrdFree { get; set; }
        public int? SmkDscCod { get; set; }
        public short? SmkAtrNum { get; set; }
    }
}
