/*
 * Holds one record with a string key, required name, status and type strings, many optional codes,
 * and navigation properties to other entity types. The collections start as empty lists, so code
 * can enumerate or add to them on a new instance. The single references start null, including
 * LocStrNavigation despite its non-nullable declaration. LocLocCod and LocLocCodNavigation let one
 * Loc refer to another Loc.
 */
namespace Smart.Domain.Entities
{
    public class Loc
    {
        public string LocCod { get; set; } = null!;

        public string LocNome { get; set; } = null!;

        public string LocStr { get; set; } = null!;

        /// <summary>
        /// Holds a key as int? alongside the LocPacNavigation object reference below; this class
        /// does nothing to keep the two in step.
        /// </summary>
        public int? LocPac { get; set; }

        public string LocStatus { get; set; } = null!;

        public string LocTipo { get; set; } = null!;

        public string? LocRest { get; set; }

        public string? LocCleCod { get; set; }

        public string? LocLocCod { get; set; }

        public string? LocCtfTipo { get; set; }

        public string? LocCtfCod { get; set; }

        public string? LocSmkTipo { get; set; }

        public string? LocSmkCod { get; set; }

        public string? LocRamal { get; set; }

        public string? LocDelLogica { get; set; }

        public string? LocObs { get; set; }

        public string? LocLeitoId { get; set; }

        public string? LocRamal2 { get; set; }

        public string? LocEspCod { get; set; }

        public string? LocCcihSigla { get; set; }

        public int? LocSmtCod { get; set; }

        public string? LocRnLeitoId { get; set; }

        public string? LocCodExterno { get; set; }

        public string? LocBloqFms { get; set; }

        public string? LocFilaEspera { get; set; }

        public string? LocTrakQuartoCod { get; set; }

        public string? LocTrakLeitoCod { get; set; }

        public string? LocTrakId { get; set; }

        public string? LocTrakQuartoId { get; set; }

        public string? LocTrakAlaCod { get; set; }

        public string? LocTrakStatusLeito { get; set; }

        public string? LocTamIndSalaCurativo { get; set; }

        public string? LocTrakIndSalaEspera { get; set; }

        public string? LocTrakIndMultPac { get; set; }

        public int? LocBloqPacFmsId { get; set; }

        public string? LocCnvCod { get; set; }

        public string? LocDicomStationAetitle { get; set; }

        /// <summary>
        /// Each collection is initialized to an empty List&lt;T&gt;, so a new Loc can be enumerated
        /// or added to without a null check; assigning null through the setter removes that
        /// guarantee.
        /// </summary>
        public virtual ICollection<Agd> Agds { get; set; } = new List<Agd>();

        public virtual ICollection<Agm> Agms { get; set; } = new List<Agm>();

        public virtual ICollection<Fle> Fles { get; set; } = new List<Fle>();

        /// <summary>
        /// The name pairs this collection with LocLocCodNavigation as the reverse side of the
        /// Loc-to-Loc link, so it holds Loc instances rather than another type.
        /// </summary>
        public virtual ICollection<Loc> InverseLocLocCodNavigation { get; set; } = new List<Loc>();

        public virtual ICollection<Mfl> Mfls { get; set; } = new List<Mfl>();

        public virtual ICollection<Pac> Pacs { get; set; } = new List<Pac>();

        public virtual ICollection<Smm> Smms { get; set; } = new List<Smm>();

        public virtual Cnv? LocCnvCodNavigation { get; set; }

        public virtual Loc? LocLocCodNavigation { get; set; }

        public virtual Pac? LocPacNavigation { get; set; }

        /// <summary>
        /// Declared non-nullable via null!, yet null on a new instance until assigned.
        /// </summary>
        public virtual Str LocStrNavigation { get; set; } = null!;

        public virtual Smk? Smk { get; set; }
        /// <summary>
        /// A non-nullable string without an initializer, so it holds null until assigned.
        /// </summary>
        public string LocReg { get; set; }
    }
}
