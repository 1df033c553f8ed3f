/*
 * Holds three string codes with no numeric field, logic or initializer, so each one starts as
 * null.
 */
namespace Smart.Domain.Entities
{
    public class AtlGrpSmk
    {
        public string GrpCod { get; set; }
        public string SmkCod { get; set; }
        public string SmkTipo { get; set; }
    }
}
