/*
 * Carries one allergy entry for display, together with its patient, registering physician,
 * substance, CID and type details.
 */
namespace Smart.Application.DTO.Clinico
{
    public class DTOAlergiaDetalhe
    {
        public int Id { get; set; }
        public string Tipo { get; set; } // MED / MAT / ALI / AMB / OUT / AMV
        public string TipoAlerta { get; set; } // ALERTA / ALERTA LEVE
        public string Substancia { get; set; }
        public string Observacao { get; set; }
        public string Reacao { get; set; }
        public string Gravidade { get; set; }
        public string Confirmacao { get; set; }
        public string Status { get; set; }
        public DateTime? DataRegistro { get; set; }
        public DateTime? DataValidade { get; set; }
        public string UsuarioRegistro { get; set; }
        /// <summary>
        /// The allergy's own date is split into nullable day, month and year, so a partly known
        /// date leaves the unknown parts null, while AlergiaData holds a full DateTime separately.
        /// </summary>
        public int? DataAlergiaDia { get; set; }
        public int? DataAlergiaMes { get; set; }
        public int? DataAlergiaAno { get; set; }
        public string Origem { get; set; }
        public string PacRegistro { get; set; }
        public string PacNome { get; set; }
        public string? PacSexo { get; set; }
        public DateTime? PacDataNascimento { get; set; }
        /// <summary>
        /// PacIdade is a plain int, so it reads 0 when not filled, even though PacDataNascimento
        /// may be null.
        /// </summary>
        public int PacIdade { get; set; }
        public string AlergiaDescricao { get; set; }
        public DateTime? AlergiaData { get; set; }
        /// <summary>
        /// Cid and CodigoCid are both nullable ints next to CidDescricao, so a missing code stays
        /// null rather than 0.
        /// </summary>
        public int? Cid { get; set; }
        public string RegistroMedico { get; set; }
        public string Medico { get; set; }
        public string MedClassificacao { get; set; }
        public string CodigoTipo { get; set; }
        public string TipoDescricao { get; set; }
        public string Detalhe { get; set; }
        public string NivelApp { get; set; }
        public string CodigoSubstancia { get; set; }
        public string SubstanciaDescricao { get; set; }
        public int? CodigoCid { get; set; }
        public string CidDescricao { get; set; }
        /// <summary>
        /// Inativo is a bool kept apart from the Status string.
        /// </summary>
        public bool Inativo { get; set; }
        public int? HsdNum { get; set; }
        public int? MedCod { get; set; }
    }
}
