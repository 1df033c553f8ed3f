namespace Smart.Business.DTO.Orcamento
{
    /// <summary>
    /// DTO do dos dados de empresa e contrato
    /// </summary>
    public class DTOOrcamentoEmpresaContrato
    {
        /// <summary>
        /// Codigo da Empresa
        /// </summary>
        public int EmpCod { get; set; }

        /// <summary>
        /// Codigo cadastral
        /// </summary>
        public string StrCod { get; set; }

        /// <summary>
        /// Nome da Empresa
        /// </summary>
        public string EmpNome { get; set; }

        /// <summary>
        /// Tipo do Contrato
        /// </summary>
        public string CtrSTipoCtr { get; set; }
    }
}
