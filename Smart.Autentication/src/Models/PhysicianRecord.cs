namespace Smart.Autentication.Models
{
    /// <summary>
    /// Representação da tabela psv no banco de dados
    /// </summary>
    public class PhysicianRecord
    {
        /// <summary>
        /// psv_cod is a non-nullable int, so an unset value reads as 0.
        /// </summary>
        public int psv_cod { get; set; }
        public string? psv_tipo { get; set; }
        public string? psv_apel { get; set; }
        public string? psv_nome { get; set; }
        public string? psv_crm { get; set; }
        public string? psv_email { get; set; }

    }
}
