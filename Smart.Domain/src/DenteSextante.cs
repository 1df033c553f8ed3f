/*
 * Holds a code and a name with three child collections initialized to empty lists. Its Dentes
 * collection holds Dente objects, which point back through DenteSextanteCodNavigation and the int
 * DenteSextanteCod.
 */
using System.Collections.Generic;
namespace Smart.Domain.Entities
{
    public class DenteSextante
    {
        public virtual ICollection<Dente> Dentes { get; set; } = new List<Dente>();
        public virtual ICollection<OdontoSextante> OdontoSextantes { get; set; } = new List<OdontoSextante>();
        public virtual ICollection<OgpDenteSextante> OgpDenteSextantes { get; set; } = new List<OgpDenteSextante>();
        
        public int  DenteSextanteCod { get; set; }
        public string  DenteSextanteNome { get; set; }
    }
}
