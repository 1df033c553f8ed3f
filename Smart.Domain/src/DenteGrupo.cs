/*
 * Holds a code and a name plus the Dente collection, which starts empty, so it is never null on a
 * new instance.
 */
using System.Collections.Generic;
namespace Smart.Domain.Entities
{
    public class DenteGrupo
    {
        public virtual ICollection<Dente> Dentes { get; set; } = new List<Dente>();
        
        public int  DenteGrupoCod { get; set; }
        public string  DenteGrupoNome { get; set; }
    }
}
