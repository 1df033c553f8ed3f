/*
 * Holds an int, a string and six separate lists of Dente, each created empty so a new instance can
 * be added to without a null check.
 */
namespace Smart.Domain.Entities
{
    public partial class Face
    {
        public int FaceCod { get; set; }
        /// <summary>
        /// Null until assigned; null! only hides the nullable warning.
        /// </summary>
        public string FaceNome { get; set; } = null!;

        public virtual ICollection<Dente> DenteDenteFaceCenterNavigations { get; set; } = new List<Dente>();
        public virtual ICollection<Dente> DenteDenteFaceFundoNavigations { get; set; } = new List<Dente>();
        public virtual ICollection<Dente> DenteDenteFaceLeftNavigations { get; set; } = new List<Dente>();
        public virtual ICollection<Dente> DenteDenteFaceLowNavigations { get; set; } = new List<Dente>();
        public virtual ICollection<Dente> DenteDenteFaceRightNavigations { get; set; } = new List<Dente>();
        public virtual ICollection<Dente> DenteDenteFaceTopNavigations { get; set; } = new List<Dente>();
    }
}
