/*
 * Holds one detail row of a diagnosis, and DpdPdgNum is named to match
 * DTODiagnosticoDetalhe.PdgNum.
 */
namespace Smart.Application.DTO.Clinico
{
    public class DTODpdDetalhe
    {
        public string Tipo { get; set; }
        public string CidCod { get; set; }
        public string CidNome { get; set; }
        public string PatNome { get; set; }
        public string Descricao { get; set; }
        public int DpdPdgNum { get; set; }
    }
}
