/*
 * Links an integer EmpCod and a StrCod string with an optional EmpNome and CtrSTipoCtr.
 */
namespace Smart.Application.DTO.Orcamento
{
    public class DTOOrcamentoEmpresaContrato
    {
        public int EmpCod { get; set; }
        public string StrCod { get; set; }
        public string? EmpNome { get; set; }
        public string? CtrSTipoCtr { get; set; }
    }
}
