/*
 * Holds values plus links to other Fdl objects: FdlPai references at most one, and InverseFdlPai,
 * created empty, holds any number, so instances can point to instances of the same type.
 */
namespace Smart.Domain.Entities
{
    public partial class Fdl
    {
        public int FdlId { get; set; }
        public string FdlNome { get; set; } = null!;
        public int? FdlPaiId { get; set; }
        public int FdlNivel { get; set; }
        public string FdlTipo { get; set; } = null!;
        public string? FdlDelLogica { get; set; }
        public string FdlUsrLogin { get; set; } = null!;
        public int? FdlPaiIdInternal { get; set; }
        public int? FdlPacReg { get; set; }
        public string? FdlPexCnvModo { get; set; }
        public string? FdlPexConvenio { get; set; }

        public virtual Fdl? FdlPai { get; set; }
        public virtual ICollection<Fdl> InverseFdlPai { get; set; } = new List<Fdl>();
    }
}
