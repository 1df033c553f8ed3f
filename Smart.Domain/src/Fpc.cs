/*
 * Holds values plus an Ipcs collection created empty, so items can be added to a new instance
 * directly.
 */
namespace Smart.Domain.Entities
{
    public partial class Fpc
    {
        public int FpcSerie { get; set; }
        public int FpcNum { get; set; }
        public System.DateTime FpcDthr { get; set; }
        public string FpcUsrLogin { get; set; } = null!;
        /// <summary>
        /// FpcStatus, like the other null! strings here, is null on a new instance until assigned.
        /// </summary>
        public string FpcStatus { get; set; } = null!;
        public System.DateTime? FpcDthrCanc { get; set; }
        public string? FpcUsrLoginCanc { get; set; }
        public string? FpcObs { get; set; }
        public string FpcStrSolic { get; set; } = null!;
        public string? FpcTipo { get; set; }
        public string? FpcIndCienteRecebido { get; set; }
        public string? FpcUsrLoginReceb { get; set; }
        public System.DateTime? FpcDthrReceb { get; set; }
        public string? FpcObsReceb { get; set; }
        /// <summary>
        /// Nullable ints, so unlike FpcSerie and FpcNum they can be left null rather than 0.
        /// </summary>
        public int? FpcFpcSerie { get; set; }
        public int? FpcFpcNum { get; set; }
        public string FpcCnvCod { get; set; } = null!;

        public virtual ICollection<Ipc> Ipcs { get; set; } = new List<Ipc>();
    }
}
