/*
 * Company record: integer EmpCod, names, address parts, state, postcode and phone as strings, and
 * a nullable decimal EmpCdeCod.
 */
namespace Smart.Application.DTO.Empresa
{
    public class DTOEmpresa
    {
        public int EmpCod { get; set; }
        public string EmpNomeFantasia { get; set; }
        public string EmpRazaoSocial { get; set; }
        public string EmpEndTpLog { get; set; }
        public decimal? EmpCdeCod { get; set; }
        public string EmpEnd { get; set; }
        public string EmpEndNum { get; set; }
        public string EmpEndBairro { get; set; }
        public string EmpUfeSigla { get; set; }
        public string EmpCep { get; set; }
        /// <summary>
        /// EmpRazSoc is a separate property from EmpRazaoSocial; nothing here keeps the two in
        /// sync.
        /// </summary>
        public string EmpRazSoc { get; set; }
        public string EmpFone { get; set; }
    }
}
