/*
 * Holds a code and a name with two child collections initialized to empty lists. No navigation
 * links Dente's int DenteHemiarco field to this class.
 */
using System.Collections.Generic;
namespace Smart.Domain.Entities
{
    public class DenteHemiarco
    {
        public virtual ICollection<OdontoHemiarco> OdontoHemiarcos { get; set; } = new List<OdontoHemiarco>();
        public virtual ICollection<OgpDenteHemiarco> OgpDenteHemiarcos { get; set; } = new List<OgpDenteHemiarco>();
        
        public int  HemiarcoCod { get; set; }
        public string  HemiarcoNome { get; set; }
    }
}
