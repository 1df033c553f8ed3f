namespace Smart.Business.DTO.Empresa
{
    /// <summary>
    /// Classe base da tabela Empresa
    /// </summary>
    public class DTOEmpresa
    {
        /// <summary>
        /// Codigo da empresa
        /// </summary>
        public int EmpCod { get; set; }

        /// <summary>
        /// Nome da empresa
        /// </summary>
        public string EmpNomeFantasia { get; set; }

        /// <summary>
        /// Razão Social
        /// </summary>
        public string EmpRazaoSocial { get; set; }
    }
}
