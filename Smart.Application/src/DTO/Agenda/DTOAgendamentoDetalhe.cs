/*
 * Bundles an Agm entity with its related Pln, Cnv, Gcc, Smk, Ctf and Psv entities, along with
 * flattened timestamps and the plan and CNV names.
 */
using Smart.Domain.Entities;

namespace Smart.Application.DTO.Agenda
{
    public class DTOAgendamentoDetalhe
    {
        public Agm Agm { get; set; }
        public Pln pln { get; set; }
        public Cnv cnv { get; set; }
        public Gcc gcc { get; set; }
        public Smk smk { get; set; }
        public Ctf ctf { get; set; }
        public Psv psv { get; set; }
        /// <summary>
        /// These timestamps are nullable, so readers must handle a missing end, confirmation,
        /// arrival or attendance time.
        /// </summary>
        public DateTime? AGM_DTHR_FIM { get; set; }
        public DateTime? AGM_DTHR_CONFIRMADA { get; set; }
        public DateTime? AGM_DTHR_CHEGADA { get; set; }
        public DateTime? AGM_DTHR_ATEND { get; set; }
        public string PLANO_NOME { get; set; }
        public string CNV_NOME { get; set; }
        public int CNV_CRT_CODIGO { get; set; }
    }
}
