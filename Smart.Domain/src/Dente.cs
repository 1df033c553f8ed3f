/*
 * Describes one record with virtual navigations to Face, DenteGrupo and DenteSextante, each paired
 * with an int property holding the matching value, plus three child collections. The collections
 * start as empty List instances, so code can add to a new object without a null check. Setting a
 * navigation does not update its int partner within this class, and setting the int does not
 * update the navigation.
 */
using System.Collections.Generic;
namespace Smart.Domain.Entities
{
    public class Dente
    {
        public virtual Face DenteFaceCenterNavigation { get; set; }
        public virtual Face DenteFaceFundoNavigation { get; set; }
        public virtual Face DenteFaceLeftNavigation { get; set; }
        public virtual Face DenteFaceLowNavigation { get; set; }
        public virtual Face DenteFaceRightNavigation { get; set; }
        public virtual Face DenteFaceTopNavigation { get; set; }
        public virtual DenteGrupo DenteGrupoCodNavigation { get; set; }
        public virtual DenteSextante DenteSextanteCodNavigation { get; set; }
        public virtual ICollection<OdontoDente> OdontoDentes { get; set; } = new List<OdontoDente>();
        public virtual ICollection<OdontoRaiz> OdontoRaizs { get; set; } = new List<OdontoRaiz>();
        public virtual ICollection<OgpDente> OgpDentes { get; set; } = new List<OgpDente>();
        
        public int  DenteCod { get; set; }
        public string  DentePalmer { get; set; }
        public string  DenteNome { get; set; }
        /// <summary>
        /// DenteHemiarco and DenteArcada are plain ints with no navigation, even though classes
        /// with those names exist.
        /// </summary>
        public int  DenteHemiarco { get; set; }
        public int  DenteArcada { get; set; }
        public int  DenteGrupoCod { get; set; }
        public int  DenteSextanteCod { get; set; }
        public string  DenteDeciduo { get; set; }
        /// <summary>
        /// These six int fields pair one-to-one by suffix with the six Face navigations above:
        /// Left, Right, Top, Low, Center and Fundo.
        /// </summary>
        public int  DenteFaceLeft { get; set; }
        public int  DenteFaceRight { get; set; }
        public int  DenteFaceTop { get; set; }
        public int  DenteFaceLow { get; set; }
        public int  DenteFaceCenter { get; set; }
        public int  DenteFaceFundo { get; set; }
        /// <summary>
        /// DenteTipo is int? with no navigation to the DenteTipo class, so a missing value reads as
        /// null rather than zero.
        /// </summary>
        public int? DenteTipo { get; set; }
        public string DenteGenerico { get; set; }
        public string DenteInci { get; set; }
        public string DenteExcluido { get; set; }
        public int? DenteLimite { get; set; }
        public string DenteArcad { get; set; }
        public string DenteNumero { get; set; }
        public string DenteSequência { get; set; }
    }
}
