/*
 * Internal to its assembly, this holds one classification row keyed by three ints, with two
 * optional string fields.
 */
namespace Smart.Application.DTO.Paciente
{
    internal class DTOPacienteClassificacao
    {
        public int ClsPPacReg { get; set; }
        public int ClsPCatCod { get; set; }
        public int ClsPClsCod { get; set; }
        public string? ClsPTpGrupo { get; set; }
        public string? ClsPTpCod { get; set; }
    }
}
