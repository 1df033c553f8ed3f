/*
 * Pairs ArcadaCod and ArcadaNome with optional int fields and two child collections. The
 * collections start as empty lists, so callers can add to them right after construction.
 */
using System.Collections.Generic;
namespace Smart.Domain.Entities
{
    public class DenteArcada
    {
        public virtual ICollection<OdontoArcada> OdontoArcada { get; set; } = new List<OdontoArcada>();
        public virtual ICollection<OgpArcada> OgpArcada { get; set; } = new List<OgpArcada>();
        
        public int  ArcadaCod { get; set; }
        public string  ArcadaNome { get; set; }
        public int? TipoDenteCod { get; set; }
        public int? PosicaoSup { get; set; }
        public int? PosicaoInf { get; set; }
    }
}
