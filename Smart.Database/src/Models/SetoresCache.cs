/*
 * Flat cache record in which every field is nullable, so any of them may be missing.
 */
namespace Smart.Database.Models
{
    public class SetoresCache
    {
        public int? utc { get; set; }
        public int? empCod { get; set; }
        public string? strCod { get; set; }
        public string? strCodStrCod { get; set; }
        public string? strNome { get; set; }
    }
}
