/*
 * Carries one diagnosis with its CID, status, dates and priority, plus lists of DTODpdDetalhe
 * items.
 */
namespace Smart.Application.DTO.Clinico
{
    public class DTODiagnosticoDetalhe
    {
        public int PdgNum { get; set; }
        public string Tipo { get; set; }
        public string TipoDescricao { get; set; }
        public string CidCod { get; set; }
        public string CidNome { get; set; }
        public string Descricao { get; set; }
        public string Status { get; set; }
        public short? Prioridade { get; set; }
        public DateTime DataInicio { get; set; }
        /// <summary>
        /// DataInicio is required while DataFim is nullable, so an entry can lack an end date.
        /// </summary>
        public DateTime? DataFim { get; set; }

        public string UsuarioRegistro { get; set; }
        public string Observacao { get; set; }
        public List<DTODpdDetalhe> Detalhes { get; set; } = new List<DTODpdDetalhe>();
        public int PacReg { get; set; }
        /// <summary>
        /// Dpds starts null while Detalhes starts as an empty list, so only Detalhes can be
        /// enumerated without a null check.
        /// </summary>
        public List<DTODpdDetalhe> Dpds { get; set; }
    }
}
