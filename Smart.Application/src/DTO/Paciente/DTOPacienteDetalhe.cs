/*
 * Pairs optional Pac, ClsPac and three TipoSsGen references (categoria, classificacao, tipo) with
 * flattened clsp strings and a nullable clspDtNasc. The strings have no initializers and are null
 * until set.
 */
namespace Smart.Application.DTO.Paciente
{
    public class DTOPacienteDetalhe
    {
        public Domain.Entities.Pac? pac { get; set; }
        public Domain.Entities.ClsPac? cls { get; set; }
        public Domain.Entities.TipoSsGen? categoria { get; set; }
        public Domain.Entities.TipoSsGen? classificacao { get; set; }
        public Domain.Entities.TipoSsGen? tipo { get; set; }


        public string clspNumPassaport { get; set; }
        public string clspNumRg { get; set; }
        public string clspNumCpf { get; set; }
        public string pacNome { get; set; }
        public string clspNomeSocial { get; set; }
        public DateTime? clspDtNasc { get; set; }
        public string clspMaeNomeResp { get; set; }
        public string clspNumCel { get; set; }
        public string clspNumCnsAssoc { get; set; }
    }
}
